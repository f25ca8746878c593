/*
 * A view-model for a form that selects an MrpAssignProject. It also carries an analysis deadline
 * and a flag for whether to sync data. The selected project is registered in two parts: a nullable
 * double id property, and an entity property registered against that id property. Both accessors
 * therefore describe the same reference. A separate list property holds MrpAssignProject entities
 * and is stored independently of the selection.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.APS.Kitting.MrpAssignProjects;

namespace CYVIVO.APS.Kitting.KittingProjects.ViewModels
{
    /// <summary>
    /// 物料需求计划方案选择VM
    /// </summary>
    [RootEntity, Serializable()]
    [Label("物料需求计划方案选择VM")] 
    public class KittingProjectFrmViewModel : ViewModel
    {
        /// <summary>
        /// 属性 AnalyseDeadline
        /// </summary>
        [Label("分析截至时间")]
        public static readonly Property<DateTime> AnalyseDeadlineProperty = P<KittingProjectFrmViewModel>.Register(e => e.AnalyseDeadline);
        /// <summary>
        /// 属性 AnalyseDeadline
        /// </summary>
        public DateTime AnalyseDeadline
        {
            // DateTime is a value type, so this getter returns a DateTime even when the form has
            // not set a deadline.
            get { return GetProperty(AnalyseDeadlineProperty); }
            set { this.SetProperty(AnalyseDeadlineProperty, value); }
        }

        /// <summary>
        /// 属性 IsSyncData
        /// </summary>
        [Label("是否同步数据")]
        public static readonly Property<bool> IsSyncDataProperty = P<KittingProjectFrmViewModel>.Register(e => e.IsSyncData);
        /// <summary>
        /// 属性 IsSyncData
        /// </summary>
        public bool IsSyncData
        {
            // A plain boolean flag, stored through the framework like the other properties.
            get { return GetProperty(IsSyncDataProperty); }
            set { SetProperty(IsSyncDataProperty, value); }
        }

        /// <summary>
        /// 属性 MrpAssignProject
        /// </summary>
        [Label("资源组")]
        public static readonly IRefIdProperty MrpAssignProjectIdProperty = P<KittingProjectFrmViewModel>.RegisterRefId<double>(e => e.MrpAssignProjectId);
        /// <summary>
        /// 属性 MrpAssignProject
        /// </summary>
        public double? MrpAssignProjectId
        {
            // GetRefId hands back the stored id as an object. Casting it to double? turns an empty
            // reference into null rather than throwing, while a stored id unboxes to its double
            // value.
            get { return (double?)GetRefId(MrpAssignProjectIdProperty); }
            // This writes only the id. The entity behind it is reached through the reference
            // property registered against MrpAssignProjectIdProperty.
            set { SetRefId(MrpAssignProjectIdProperty, value); }
        }

        /// <summary>
        /// 属性 MrpAssignProject
        /// </summary>
        public static readonly RefEntityProperty<MrpAssignProject> ResourceGroupProperty = P<KittingProjectFrmViewModel>.RegisterRef(e => e.MrpAssignProject, MrpAssignProjectIdProperty);
        /// <summary>
        /// 属性 MrpAssignProject
        /// </summary>
        public MrpAssignProject MrpAssignProject
        {
            // The static field used here is named ResourceGroupProperty, but it is the reference
            // property for MrpAssignProject. Changes to how it is registered affect this accessor.
            get { return GetRefEntity(ResourceGroupProperty); }
            set { SetRefEntity(ResourceGroupProperty, value); }
        }

        /// <summary>
        /// 属性 MrpAssignProject
        /// </summary>
        [Label("资源组")]
        public static readonly Property<EntityList<MrpAssignProject>> MrpAssignProjectListProperty = P<KittingProjectFrmViewModel>.Register(e => e.MrpAssignProjectList);
        /// <summary>
        /// 属性 MrpAssignProject
        /// </summary>
        public EntityList<MrpAssignProject> MrpAssignProjectList
        {
            // This list is not linked to MrpAssignProject or MrpAssignProjectId. Replacing it
            // leaves the current selection unchanged.
            get { return GetProperty(MrpAssignProjectListProperty); }
            set { this.SetProperty(MrpAssignProjectListProperty, value); }
        }
    }
}
