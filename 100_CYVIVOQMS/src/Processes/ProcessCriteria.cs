/*
 * Holds the search fields for processes: a name, an optional process type, an optional product
 * family id, and a work-order list kept as a single string. Nullable types let an unset type or
 * family be told apart from a chosen value.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;

namespace CYVIVO.QMS.Processes
{
    /// <summary>
    /// 工序查询条件：名称（模糊）、工序类型、产品族，以及以逗号分隔的工单 Id（只取这些工单涉及的工序）。
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("工序查询")]
    public class ProcessCriteria : Criteria
    {
        [Label("工序名称")]
        public static readonly Property<string> NameProperty = P<ProcessCriteria>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Null means no type was selected. A set value is one specific ProcessType member.
        /// </summary>
        [Label("工序类型")]
        public static readonly Property<ProcessType?> TypeProperty = P<ProcessCriteria>.Register(e => e.Type);
        public ProcessType? Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// Nullable, so an unselected product family is null rather than 0.
        /// </summary>
        [Label("产品族")]
        public static readonly Property<double?> ProductFamilyIdProperty = P<ProcessCriteria>.Register(e => e.ProductFamilyId);
        public double? ProductFamilyId
        {
            get { return GetProperty(ProductFamilyIdProperty); }
            set { SetProperty(ProductFamilyIdProperty, value); }
        }

        /// <summary>
        /// 工单 Id，以逗号分隔
        /// </summary>
        [Label("工单")]
        public static readonly Property<string> WorkOrdersProperty = P<ProcessCriteria>.Register(e => e.WorkOrders);
        /// <summary>
        /// The work-order ids travel as one comma-separated string, not as a list. Reading them
        /// means splitting the string and converting each part, and an empty string carries no ids.
        /// </summary>
        public string WorkOrders
        {
            get { return GetProperty(WorkOrdersProperty); }
            set { SetProperty(WorkOrdersProperty, value); }
        }
    }
}
