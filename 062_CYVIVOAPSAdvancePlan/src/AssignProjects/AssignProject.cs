/*
 * Defines the assignment scheme as a root entity with a code, a name, a remark, a scheme type and
 * a child list of AssignProjectItem records. The config maps every registered property to its own
 * table and enables phantoms for it. None of the scalar properties carries a Required attribute,
 * so an empty code or name is not rejected by one.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.APS.AdvancePlan.AssignProjects
{
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("分配方案")]
    public class AssignProject : DataEntity
    {
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<AssignProject>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<AssignProject>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<AssignProject>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        [Label("方案类型")]
        public static readonly Property<AssignProjectType> AssignProjectTypeProperty = P<AssignProject>.Register(e => e.AssignProjectType);
        public AssignProjectType AssignProjectType
        {
            get { return GetProperty(AssignProjectTypeProperty); }
            set { SetProperty(AssignProjectTypeProperty, value); }
        }

        /// <summary>
        /// The item list has only a getter, obtained through GetLazyList, so callers add or remove
        /// items on the returned list rather than assigning a new one.
        /// </summary>
        public static readonly ListProperty<EntityList<AssignProjectItem>> AssignProjectItemListProperty = 
            P<AssignProject>.RegisterList(e => e.AssignProjectItemList);
        public EntityList<AssignProjectItem> AssignProjectItemList
        {
            get { return GetLazyList(AssignProjectItemListProperty); }
        }
    }

    class AssignProjectConfig : EntityConfig<AssignProject>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_ASSIGN_PROJECT").MapAllProperties();
            // The same phantom setting is applied to the average process step table.
            Meta.EnablePhantoms();
        }
    }
}
