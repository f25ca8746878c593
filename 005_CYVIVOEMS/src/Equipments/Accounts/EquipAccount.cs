/*
 * Describes one calibration item attached to an equipment account: it joins an EquipAccount to a
 * ProjectDetail and stores only its own last calibration date. Every other value it exposes is
 * registered as a view over a path through one of the two references: two go through EquipAccount
 * and the rest through ProjectDetail, so they follow whatever those references point at. The
 * account link is a containment reference, which together with the ChildEntity attribute makes the
 * account the owner, while the project detail is a plain reference. The config class maps the
 * entity to its table.
 */
using CYVIVO.Core.Enums;
using System;
using CYVIVO.Domain;
using CYVIVO.EMS.Projects;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Resources;
using CYVIVO.Tech;

namespace CYVIVO.EMS.Equipments.Accounts
{
    /// <summary>
    /// 设备台账校验项目
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("设备台账校验项目")]
    public class EquipAccountCalibrationProject : Domain.DataEntity
    {
        /// <summary>
        /// 关联项目明细主键
        /// </summary>
        public static readonly IRefIdProperty ProjectDetailIdProperty = P<EquipAccountCalibrationProject>.RegisterRefId(e => e.ProjectDetailId, ReferenceType.Reference);
        /// <summary>
        /// A plain double rather than double?, so this key has no null state; the Reference kind
        /// means the project detail is only pointed at, not owned by this record.
        /// </summary>
        public double ProjectDetailId { get { return GetRefId(ProjectDetailIdProperty); } set { SetRefId(ProjectDetailIdProperty, value); } }

        ///<summary>
        ///项目明细
        ///</summary>
        public static readonly RefEntityProperty<ProjectDetail> ProjectDetailProperty = P<EquipAccountCalibrationProject>.RegisterRef(e => e.ProjectDetail, ProjectDetailIdProperty);
        /// <summary>
        /// Entity side of ProjectDetailId; every view from ProjectName down to UseTime reads a
        /// field through this navigation, so they all depend on it resolving.
        /// </summary>
        public ProjectDetail ProjectDetail { get { return GetRefEntity(ProjectDetailProperty); } set { SetRefEntity(ProjectDetailProperty, value); } }

        /// <summary>
        /// 关联设备台账主键
        /// </summary>
        public static readonly IRefIdProperty EquipAccountIdProperty = P<EquipAccountCalibrationProject>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Containment);
        /// <summary>
        /// Registered with ReferenceType.Containment, unlike ProjectDetailId, which marks the
        /// account as the parent that contains this child record.
        /// </summary>
        public double EquipAccountId { get { return GetRefId(EquipAccountIdProperty); } set { SetRefId(EquipAccountIdProperty, value); } }

        /// <summary>
        /// 设备台账
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<EquipAccountCalibrationProject>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        /// <summary>
        /// Entity side of EquipAccountId; EquipAccountCode and EquipAccountName read through it.
        /// </summary>
        public EquipAccount EquipAccount { get { return GetRefEntity(EquipAccountProperty); } set { SetRefEntity(EquipAccountProperty, value); } }

        /// <summary>
        /// 最后校验时间
        /// </summary>
        [Label("最后校验时间")]
        public static readonly Property<DateTime?> LastCalibrationDateProperty = P<EquipAccountCalibrationProject>.Register(e => e.LastCalibrationDate);
        /// <summary>
        /// The only value registered with Register instead of RegisterView or as a reference, so it
        /// is the one field that belongs to this record itself; it is null when no date has been
        /// set.
        /// </summary>
        public DateTime? LastCalibrationDate { get { return base.GetProperty(LastCalibrationDateProperty); } set { this.SetProperty(LastCalibrationDateProperty, value); } }

        /// <summary>
        /// 设备台账编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> EquipAccountCodeProperty = P<EquipAccountCalibrationProject>.RegisterView(e => e.EquipAccountCode,
            p => p.EquipAccount.Code);
        /// <summary>
        /// Defined by the path p.EquipAccount.Code, so its value comes from the referenced account
        /// rather than being entered here, and it changes if EquipAccountId is pointed at another
        /// account.
        /// </summary>
        public string EquipAccountCode { get { return base.GetProperty(EquipAccountCodeProperty); } set { this.SetProperty(EquipAccountCodeProperty, value); } }

        /// <summary>
        /// 设备台账名称
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> EquipAccountNameProperty = P<EquipAccountCalibrationProject>.RegisterView(e => e.EquipAccountName,
            p => p.EquipAccount.Name);
        public string EquipAccountName { get { return base.GetProperty(EquipAccountNameProperty); } set { this.SetProperty(EquipAccountNameProperty, value); } }

        /// <summary>
        /// 项目名称
        /// </summary>
        [Label("项目名称")]
        public static readonly Property<string> ProjectNameProperty = P<EquipAccountCalibrationProject>.RegisterView(e => e.ProjectName,
            p => p.ProjectDetail.Name);
        /// <summary>
        /// Each view from here on copies one ProjectDetail member with the same type; for example,
        /// ProjectType stays an enum and ProjectCycle stays int?.
        /// </summary>
        public string ProjectName { get { return base.GetProperty(ProjectNameProperty); } set { this.SetProperty(ProjectNameProperty, value); } }

        /// <summary>
        /// 项目类型
        /// </summary>
        [Label("项目类型")]
        public static readonly Property<ProjectType> ProjectTypeProperty = P<EquipAccountCalibrationProject>.RegisterView(e => e.ProjectType,
            p => p.ProjectDetail.ProjectType);
        public ProjectType ProjectType { get { return base.GetProperty(ProjectTypeProperty); } set { this.SetProperty(ProjectTypeProperty, value); } }

        /// <summary>
        /// 项目分类
        /// </summary>
        [Label("项目分类")]
        public static readonly Property<string> ProjectCategoryProperty = P<EquipAccountCalibrationProject>.RegisterView(e => e.ProjectCategory,
            p => p.ProjectDetail.Category);
        public string ProjectCategory { get { return base.GetProperty(ProjectCategoryProperty); } set { this.SetProperty(ProjectCategoryProperty, value); } }

        /// <summary>
        /// 周期类型
        /// </summary>
        [Label("周期类型")]
        public static readonly Property<CycleType> CycleTypeProperty = P<EquipAccountCalibrationProject>.RegisterView(e => e.CycleType,
            p => p.ProjectDetail.CycleType);
        /// <summary>
        /// Non-nullable here, while the query entity filters on CycleType? so that its filter can
        /// be left unset.
        /// </summary>
        public CycleType CycleType { get { return base.GetProperty(CycleTypeProperty); } set { this.SetProperty(CycleTypeProperty, value); } }

        /// <summary>
        /// 项目周期
        /// </summary>
        [Label("项目周期")]
        public static readonly Property<int?> ProjectCycleProperty = P<EquipAccountCalibrationProject>.RegisterView(e => e.ProjectCycle,
            p => p.ProjectDetail.ProjectCycle);
        /// <summary>
        /// Nullable, so a project detail without a cycle gives null here rather than zero.
        /// </summary>
        public int? ProjectCycle { get { return base.GetProperty(ProjectCycleProperty); } set { this.SetProperty(ProjectCycleProperty, value); } }

        /// <summary>
        /// 是否拍照
        /// </summary>
        [Label("是否拍照")]
        public static readonly Property<YesNo> IsPhotoProperty = P<EquipAccountCalibrationProject>.RegisterView(e => e.IsPhoto,
            p => p.ProjectDetail.IsPhoto);
        /// <summary>
        /// Uses the YesNo enum rather than bool, matching the type of ProjectDetail.IsPhoto.
        /// </summary>
        public YesNo IsPhoto { get { return base.GetProperty(IsPhotoProperty); } set { this.SetProperty(IsPhotoProperty, value); } }

        /// <summary>
        /// 部位
        /// </summary>
        [Label("部位")]
        public static readonly Property<string> PartProperty = P<EquipAccountCalibrationProject>.RegisterView(e => e.Part,
            p => p.ProjectDetail.Part);
        public string Part { get { return base.GetProperty(PartProperty); } set { this.SetProperty(PartProperty, value); } }

        /// <summary>
        /// 项目耗材
        /// </summary>
        [Label("项目耗材")]
        public static readonly Property<string> ConsumableProperty = P<EquipAccountCalibrationProject>.RegisterView(e => e.Consumable,
            p => p.ProjectDetail.Consumable);
        public string Consumable { get { return base.GetProperty(ConsumableProperty); } set { this.SetProperty(ConsumableProperty, value); } }

        /// <summary>
        /// 操作方法
        /// </summary>
        [Label("操作方法")]
        public static readonly Property<string> MethodProperty = P<EquipAccountCalibrationProject>.RegisterView(e => e.Method,
            p => p.ProjectDetail.Method);
        public string Method { get { return base.GetProperty(MethodProperty); } set { this.SetProperty(MethodProperty, value); } }

        /// <summary>
        /// 标准
        /// </summary>
        [Label("标准")]
        public static readonly Property<string> StandardProperty = P<EquipAccountCalibrationProject>.RegisterView(e => e.Standard,
            p => p.ProjectDetail.Standard);
        public string Standard { get { return base.GetProperty(StandardProperty); } set { this.SetProperty(StandardProperty, value); } }

        /// <summary>
        /// 最小值
        /// </summary>
        [Label("最小值")]
        public static readonly Property<decimal?> MinValueProperty = P<EquipAccountCalibrationProject>.RegisterView(e => e.MinValue,
            p => p.ProjectDetail.MinValue);
        /// <summary>
        /// decimal?, so the bound keeps exact decimal precision and may be absent.
        /// </summary>
        public decimal? MinValue { get { return base.GetProperty(MinValueProperty); } set { this.SetProperty(MinValueProperty, value); } }

        /// <summary>
        /// 最大值
        /// </summary>
        [Label("最大值")]
        public static readonly Property<decimal?> MaxValueProperty = P<EquipAccountCalibrationProject>.RegisterView(e => e.MaxValue,
            p => p.ProjectDetail.MaxValue);
        /// <summary>
        /// Same decimal? form as MinValue, taken from ProjectDetail.MaxValue.
        /// </summary>
        public decimal? MaxValue { get { return base.GetProperty(MaxValueProperty); } set { this.SetProperty(MaxValueProperty, value); } }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitProperty = P<EquipAccountCalibrationProject>.RegisterView(e => e.Unit,
            p => p.ProjectDetail.Unit);
        public string Unit { get { return base.GetProperty(UnitProperty); } set { this.SetProperty(UnitProperty, value); } }

        /// <summary>
        /// 用时(分钟)
        /// </summary>
        [Label("用时(分钟)")]
        public static readonly Property<string> UseTimeProperty = P<EquipAccountCalibrationProject>.RegisterView(e => e.UseTime,
            p => p.ProjectDetail.UseTime);
        /// <summary>
        /// Held as a string despite the minutes label, so callers must parse it before doing any
        /// arithmetic with it.
        /// </summary>
        public string UseTime { get { return base.GetProperty(UseTimeProperty); } set { this.SetProperty(UseTimeProperty, value); } }
    }

    /// <summary>
    /// Supplies the persistence metadata for EquipAccountCalibrationProject through the
    /// EntityConfig base; it is internal, so only this assembly sees it.
    /// </summary>
    internal class EquipAccountCalibrationProjectConfig : EntityConfig<EquipAccountCalibrationProject>
    {
        protected override void ConfigMeta()
        {
            // Binds the entity to table EMS_EQUIP_CLB_PRJ and maps all of its registered
            // properties in one call; renaming the table string or a property changes what is
            // mapped.
            this.Meta.MapTable("EMS_EQUIP_CLB_PRJ").MapAllProperties();
            // Runs after MapTable on the same Meta object and switches on the framework's phantom
            // option for this entity.
            this.Meta.EnablePhantoms();
        }
    }
}
