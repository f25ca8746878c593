/*
 * Holds the search fields for display points and runs the search by handing itself to
 * DisplayPointController. Code and name are free text. Resource and process are nullable ids, each
 * paired with a reference property that resolves the entity, so an unset filter stays null. The
 * controller matches code and name as contains, resource as equality, and process through the
 * display-point process table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;
using Process = CYVIVO.Core.Processs.Process;

namespace CYVIVO.ESop.Displays
{
    /// <summary>
    /// 显示点查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("显示点查询")]
    public class DisplayPointCriteria : Criteria
    {
        /// <summary>
        /// Applied as a contains match by the controller; ignored when empty.
        /// </summary>
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<DisplayPointCriteria>.Register(e => e.Code);
        public string Code { get => GetProperty(CodeProperty); set => SetProperty(CodeProperty, value); }

        /// <summary>
        /// Applied as a contains match by the controller; ignored when empty.
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<DisplayPointCriteria>.Register(e => e.Name);
        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }

        /// <summary>
        /// Registered with an explicit double id type and no reference type argument, unlike
        /// DisplayPoint's ResourceId.
        /// </summary>
        [Label("资源")]
        public static readonly IRefIdProperty ResourceIdProperty = P<DisplayPointCriteria>.RegisterRefId<double>(e => e.ResourceId);
        /// <summary>
        /// Nullable: null adds no resource condition, while a value requires an exact match.
        /// </summary>
        public double? ResourceId
        {
            get { return GetRefNullableId<double>(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }
        public static readonly RefEntityProperty<Enterprise> ResourceProperty = P<DisplayPointCriteria>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public Enterprise Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        /// <summary>
        /// A value here makes the controller look up child process rows first. If no point shows
        /// that process, the search returns an empty list.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<DisplayPointCriteria>.RegisterRefId<double>(e => e.ProcessId);
        public double? ProcessId
        {
            get { return GetRefNullableId<double>(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<DisplayPointCriteria>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// Resolves the controller through the base class and returns its list as the query result.
        /// </summary>
        protected override EntityList Fetch()
        {
            return Resolve<DisplayPointController>().GetDisplayPointList(this);
        }
    }
}
