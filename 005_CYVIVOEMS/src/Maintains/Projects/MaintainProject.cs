/*
 * Records one maintenance item under a maintenance plan. The item is a child entity that its plan
 * owns through a parent reference. It also points to the equipment account and the project detail
 * being maintained, and stores the cycle, result, actual value, remark, execution state, whether a
 * photo is required, and an optional photo. MaintainProjectConfig maps every registered property
 * to EMS_MAINTAIN_PROJECT and enables phantoms. MaintainProjectView reads this table joined to the
 * plans and groups the rows by plan and cycle.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.EMS.Checks.Projects;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.EMS.Maintains.Plans;
using CYVIVO.EMS.Projects;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Maintains.Projects
{
    /// <summary>
    /// 保养计划项目
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("保养计划项目")]
    public class MaintainProject : DataEntity
    {
        /// <summary>
        /// 保养计划
        /// </summary>
        public static readonly IRefIdProperty MaintainPlanIdProperty = P<MaintainProject>.RegisterRefId(e => e.MaintainPlanId, ReferenceType.Parent);
        /// <summary>
        /// This is a parent reference, so the item belongs to its MaintainPlan. The getter casts
        /// the stored id to a non-nullable double, unlike ProjectPhotoId, which uses
        /// GetRefNullableId.
        /// </summary>
        public double MaintainPlanId { get { return (double)GetRefId(MaintainPlanIdProperty); } set { SetRefId(MaintainPlanIdProperty, value); } }

        /// <summary>
        /// The MaintainPlan entity behind MaintainPlanId.
        /// </summary>
        public static readonly RefEntityProperty<MaintainPlan> MaintainPlanProperty = P<MaintainProject>.RegisterRef(e => e.MaintainPlan, MaintainPlanIdProperty);
        public MaintainPlan MaintainPlan { get { return GetRefEntity(MaintainPlanProperty); } set { SetRefEntity(MaintainPlanProperty, value); } }

        /// <summary>
        /// 设备台账
        /// </summary>
        public static readonly IRefIdProperty EquipAccountIdProperty = P<MaintainProject>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Normal);
        /// <summary>
        /// A normal, non-nullable reference. The getter casts the stored id to double in the same
        /// way as MaintainPlanId.
        /// </summary>
        public double EquipAccountId { get { return (double)GetRefId(EquipAccountIdProperty); } set { SetRefId(EquipAccountIdProperty, value); } }

        /// <summary>
        /// The EquipAccount entity behind EquipAccountId. AccountName reads its Name.
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<MaintainProject>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount { get { return GetRefEntity(EquipAccountProperty); } set { SetRefEntity(EquipAccountProperty, value); } }

        /// <summary>
        /// 设备名称
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> AccountNameProperty = P<MaintainProject>.RegisterView(e => e.AccountName, p => p.EquipAccount.Name);
        /// <summary>
        /// Read-only. It is registered as a view of EquipAccount.Name, so it has no setter and
        /// takes its value from the referenced account instead of storing its own.
        /// </summary>
        public string AccountName { get { return GetProperty(AccountNameProperty); } }

        /// <summary>
        /// 项目明细
        /// </summary>
        public static readonly IRefIdProperty ProjectDetailIdProperty = P<MaintainProject>.RegisterRefId(e => e.ProjectDetailId, ReferenceType.Normal);
        /// <summary>
        /// A non-nullable reference to the project detail that this item carries out.
        /// </summary>
        public double ProjectDetailId { get { return (double)GetRefId(ProjectDetailIdProperty); } set { SetRefId(ProjectDetailIdProperty, value); } }

        /// <summary>
        /// The ProjectDetail entity behind ProjectDetailId.
        /// </summary>
        public static readonly RefEntityProperty<ProjectDetail> ProjectDetailProperty = P<MaintainProject>.RegisterRef(e => e.ProjectDetail, ProjectDetailIdProperty);
        public ProjectDetail ProjectDetail { get { return GetRefEntity(ProjectDetailProperty); } set { SetRefEntity(ProjectDetailProperty, value); } }

        /// <summary>
        /// 项目周期
        /// </summary>
        [Label("项目周期")]
        public static readonly Property<int?> ProjectCycleProperty = P<MaintainProject>.Register(e => e.ProjectCycle);
        /// <summary>
        /// MaintainProjectView groups on this column, so each distinct cycle within a plan yields
        /// one view row. Null cycles fall into one group of their own under SQL grouping.
        /// </summary>
        public int? ProjectCycle { get { return GetProperty(ProjectCycleProperty); } set { SetProperty(ProjectCycleProperty, value); } }

        /// <summary>
        /// 保养结果
        /// </summary>
        [Label("保养结果")]
        public static readonly Property<CheckMaintainResult?> MaintainResultProperty = P<MaintainProject>.Register(e => e.MaintainResult);
        /// <summary>
        /// Nullable, so an item can exist before any result has been recorded.
        /// </summary>
        public CheckMaintainResult? MaintainResult { get { return GetProperty(MaintainResultProperty); } set { SetProperty(MaintainResultProperty, value); } }

        /// <summary>
        /// 实际值
        /// </summary>
        [Label("实际值")]
        public static readonly Property<string> ActualValueProperty = P<MaintainProject>.Register(e => e.ActualValue);
        /// <summary>
        /// Stored as a string, so numeric readings are kept as text and are not validated here.
        /// </summary>
        public string ActualValue { get { return GetProperty(ActualValueProperty); } set { SetProperty(ActualValueProperty, value); } }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<MaintainProject>.Register(e => e.Remark);
        public string Remark { get { return GetProperty(RemarkProperty); } set { SetProperty(RemarkProperty, value); } }

        /// <summary>
        /// 执行状态
        /// </summary>
        [Label("执行状态")]
        public static readonly Property<ExeState> ExeStateProperty = P<MaintainProject>.Register(e => e.ExeState);
        /// <summary>
        /// Non-nullable, unlike the month columns of MaintainPlanViewModel, so every item always
        /// holds some ExeState value.
        /// </summary>
        public ExeState ExeState { get { return GetProperty(ExeStateProperty); } set { SetProperty(ExeStateProperty, value); } }

        /// <summary>
        /// 是否拍照
        /// </summary>
        [Label("是否拍照")]
        public static readonly Property<YesNo> IsPhotoProperty = P<MaintainProject>.Register(e => e.IsPhoto);
        /// <summary>
        /// Uses the YesNo enum rather than a bool.
        /// </summary>
        public YesNo IsPhoto { get { return GetProperty(IsPhotoProperty); } set { SetProperty(IsPhotoProperty, value); } }

        /// <summary>
        /// 项目照片
        /// </summary>
        public static readonly IRefIdProperty ProjectPhotoIdProperty = P<MaintainProject>.RegisterRefId(e => e.ProjectPhotoId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, so an item can have no photo even when IsPhoto asks for one; nothing here
        /// links the two.
        /// </summary>
        public double? ProjectPhotoId { get { return GetRefNullableId(ProjectPhotoIdProperty); } set { SetRefNullableId(ProjectPhotoIdProperty, value); } }

        /// <summary>
        /// The ProjectPhoto entity behind ProjectPhotoId, which holds the image bytes.
        /// </summary>
        public static readonly RefEntityProperty<ProjectPhoto> ProjectPhotoProperty = P<MaintainProject>.RegisterRef(e => e.ProjectPhoto, ProjectPhotoIdProperty);
        public ProjectPhoto ProjectPhoto { get { return GetRefEntity(ProjectPhotoProperty); } set { SetRefEntity(ProjectPhotoProperty, value); } }
    }

    /// <summary>
    /// Internal, so only this assembly configures how MaintainProject is stored.
    /// </summary>
    internal class MaintainProjectConfig : EntityConfig<MaintainProject>
    {
        protected override void ConfigMeta()
        {
            // Every registered property of MaintainProject is mapped to a column of this table.
            Meta.MapTable("EMS_MAINTAIN_PROJECT").MapAllProperties();
            // Turns on the framework's phantom handling for this entity, as MaintainScore and
            // MaintainRecord also do.
            Meta.EnablePhantoms();
        }
    }
}
