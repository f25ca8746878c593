/*
 * Stores one maintenance plan for one equipment account: its number, planned date range and days,
 * actual start and end times, executor, NG flag, score details and an optional fitting change. Its
 * projects are held as a child list reached through ProjectList. MaintainPlanConfig maps every
 * registered property onto the EMS_MAINTAIN_PLAN table.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.EMS.Fittings.Changes;
using CYVIVO.EMS.Maintains.Projects;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Maintains.Plans
{
    /// <summary>
    /// 设备保养计划
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("MaintainNo")]
    [Label("设备保养计划")]
    public class MaintainPlan : DataEntity
    {
        /// <summary>
        /// 保养项目
        /// </summary>
        public static readonly ListProperty<EntityList<MaintainProject>> ProjectListProperty = P<MaintainPlan>.RegisterList(e => e.ProjectList);
        /// <summary>
        /// The list comes from GetLazyList on the registered list property rather than from a
        /// field. It has no setter, so callers change its contents and cannot swap the list.
        /// </summary>
        public EntityList<MaintainProject> ProjectList { get { return GetLazyList(ProjectListProperty); } }

        /// <summary>
        /// 保养单号
        /// </summary>
        [Label("保养单号")]
        public static readonly Property<string> MaintainNoProperty = P<MaintainPlan>.Register(e => e.MaintainNo);
        public string MaintainNo { get { return GetProperty(MaintainNoProperty); } set { SetProperty(MaintainNoProperty, value); } }

        /// <summary>
        /// 设备台账
        /// </summary>
        public static readonly IRefIdProperty EquipAccountIdProperty = P<MaintainPlan>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Normal);
        /// <summary>
        /// Unlike FittingChangeId, this Id is read as a plain double through a cast, so every plan
        /// is treated as tied to exactly one account.
        /// </summary>
        public double EquipAccountId { get { return (double)GetRefId(EquipAccountIdProperty); } set { SetRefId(EquipAccountIdProperty, value); } }

        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<MaintainPlan>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount { get { return GetRefEntity(EquipAccountProperty); } set { SetRefEntity(EquipAccountProperty, value); } }

        /// <summary>
        /// 执行状态
        /// </summary>
        [Label("执行状态")]
        public static readonly Property<ExeState> ExeStateProperty = P<MaintainPlan>.Register(e => e.ExeState);
        public ExeState ExeState { get { return GetProperty(ExeStateProperty); } set { SetProperty(ExeStateProperty, value); } }

        /// <summary>
        /// 计划开始日期（当月第一天）
        /// </summary>
        [Label("计划开始日期")]
        public static readonly Property<DateTime> PlanBeginDateProperty = P<MaintainPlan>.Register(e => e.PlanBeginDate);
        /// <summary>
        /// Nothing in this class sets or checks the month's first day; the entity stores whatever
        /// date the caller assigns.
        /// </summary>
        public DateTime PlanBeginDate { get { return GetProperty(PlanBeginDateProperty); } set { SetProperty(PlanBeginDateProperty, value); } }

        /// <summary>
        /// 计划结束日期（当月最后一天）
        /// </summary>
        [Label("计划结束日期")]
        public static readonly Property<DateTime> PlanEndDateProperty = P<MaintainPlan>.Register(e => e.PlanEndDate);
        /// <summary>
        /// As with the begin date, this class does not enforce the month's last day or that the end
        /// falls after the begin.
        /// </summary>
        public DateTime PlanEndDate { get { return GetProperty(PlanEndDateProperty); } set { SetProperty(PlanEndDateProperty, value); } }

        /// <summary>
        /// 保养开始日
        /// </summary>
        [Label("保养开始日")]
        public static readonly Property<int> BeginDayProperty = P<MaintainPlan>.Register(e => e.BeginDay);
        /// <summary>
        /// A plain int with no range check here, so any value is stored as given.
        /// </summary>
        public int BeginDay { get { return GetProperty(BeginDayProperty); } set { SetProperty(BeginDayProperty, value); } }

        /// <summary>
        /// 保养结束日
        /// </summary>
        [Label("保养结束日")]
        public static readonly Property<int> EndDayProperty = P<MaintainPlan>.Register(e => e.EndDay);
        /// <summary>
        /// No check here ties this day to BeginDay or limits it to the month.
        /// </summary>
        public int EndDay { get { return GetProperty(EndDayProperty); } set { SetProperty(EndDayProperty, value); } }

        /// <summary>
        /// 实际开始时间
        /// </summary>
        [Label("实际开始时间")]
        public static readonly Property<DateTime?> ActBeginDateProperty = P<MaintainPlan>.Register(e => e.ActBeginDate);
        /// <summary>
        /// Nullable, so it stays null until a start time is recorded.
        /// </summary>
        public DateTime? ActBeginDate { get { return GetProperty(ActBeginDateProperty); } set { SetProperty(ActBeginDateProperty, value); } }

        /// <summary>
        /// 实际结束时间
        /// </summary>
        [Label("实际结束时间")]
        public static readonly Property<DateTime?> ActEndDateProperty = P<MaintainPlan>.Register(e => e.ActEndDate);
        /// <summary>
        /// Nullable, so a plan without a recorded finish keeps a null end time.
        /// </summary>
        public DateTime? ActEndDate { get { return GetProperty(ActEndDateProperty); } set { SetProperty(ActEndDateProperty, value); } }

        /// <summary>
        /// 执行人
        /// </summary>
        [Label("执行人")]
        public static readonly Property<double?> ExecuteByIdProperty = P<MaintainPlan>.Register(e => e.ExecuteById);
        /// <summary>
        /// A plain nullable property rather than a registered reference, so no user entity is
        /// loaded through it.
        /// </summary>
        public double? ExecuteById { get { return GetProperty(ExecuteByIdProperty); } set { SetProperty(ExecuteByIdProperty, value); } }

        /// <summary>
        /// 是否存在NG项目
        /// </summary>
        [Label("是否存在NG项目")]
        public static readonly Property<YesNo> IsExsitNgProjectProperty = P<MaintainPlan>.Register(e => e.IsExsitNgProject);
        /// <summary>
        /// Uses the YesNo enum rather than a bool.
        /// </summary>
        public YesNo IsExsitNgProject { get { return GetProperty(IsExsitNgProjectProperty); } set { SetProperty(IsExsitNgProjectProperty, value); } }

        /// <summary>
        /// 配件更换单
        /// </summary>
        public static readonly IRefIdProperty FittingChangeIdProperty = P<MaintainPlan>.RegisterRefId(e => e.FittingChangeId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, so a plan may exist with no fitting change linked to it.
        /// </summary>
        public double? FittingChangeId { get { return GetRefNullableId(FittingChangeIdProperty); } set { SetRefNullableId(FittingChangeIdProperty, value); } }

        public static readonly RefEntityProperty<FittingChange> FittingChangeProperty = P<MaintainPlan>.RegisterRef(e => e.FittingChange, FittingChangeIdProperty);
        public FittingChange FittingChange { get { return GetRefEntity(FittingChangeProperty); } set { SetRefEntity(FittingChangeProperty, value); } }

        /// <summary>
        /// 评分
        /// </summary>
        [Label("评分")]
        public static readonly Property<double> ScoreProperty = P<MaintainPlan>.Register(e => e.Score);
        /// <summary>
        /// A plain double, so an unscored plan and a plan scored zero look the same here; ScoreById
        /// and ScoreDate are nullable and stay null until set.
        /// </summary>
        public double Score { get { return GetProperty(ScoreProperty); } set { SetProperty(ScoreProperty, value); } }

        /// <summary>
        /// 评分人
        /// </summary>
        [Label("评分人")]
        public static readonly Property<double?> ScoreByIdProperty = P<MaintainPlan>.Register(e => e.ScoreById);
        public double? ScoreById { get { return GetProperty(ScoreByIdProperty); } set { SetProperty(ScoreByIdProperty, value); } }

        /// <summary>
        /// 评分时间
        /// </summary>
        [Label("评分时间")]
        public static readonly Property<DateTime?> ScoreDateProperty = P<MaintainPlan>.Register(e => e.ScoreDate);
        public DateTime? ScoreDate { get { return GetProperty(ScoreDateProperty); } set { SetProperty(ScoreDateProperty, value); } }
    }

    /// <summary>
    /// Supplies the storage mapping for MaintainPlan.
    /// </summary>
    internal class MaintainPlanConfig : EntityConfig<MaintainPlan>
    {
        protected override void ConfigMeta()
        {
            // MapTable sets the table first, and MapAllProperties then maps the registered
            // properties onto it.
            Meta.MapTable("EMS_MAINTAIN_PLAN").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
