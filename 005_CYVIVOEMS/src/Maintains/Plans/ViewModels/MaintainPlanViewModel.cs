/*
 * Defines one row of the yearly maintenance-plan grid as a framework-managed entity. Each value is
 * registered once as a static managed property and read or written through
 * GetProperty/SetProperty, which lets the framework carry the labels and track the values. A row
 * refers to an equipment account and holds copies of the display text for machine, model, workshop
 * and process. It also holds a project cycle, an action day, and twelve optional execution states,
 * one for each calendar month. Nothing in the class fills these values; whoever builds the row
 * must set each one.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Maintains.Plans.ViewModels
{
    /// <summary>
    /// 年度保养计划（每行一台设备一个项目周期，按月显示执行状态）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("年度保养计划")]
    public class MaintainPlanViewModel : ViewModel
    {
        /// <summary>
        /// This is a normal reference, not a parent one, and the id is nullable, so a row can exist
        /// without an equipment account.
        /// </summary>
        public static readonly IRefIdProperty EquipAccountIdProperty = P<MaintainPlanViewModel>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Normal);
        public double? EquipAccountId { get { return GetRefNullableId(EquipAccountIdProperty); } set { SetRefNullableId(EquipAccountIdProperty, value); } }

        /// <summary>
        /// Registered against EquipAccountIdProperty, which stores the id behind this reference.
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<MaintainPlanViewModel>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount { get { return GetRefEntity(EquipAccountProperty); } set { SetRefEntity(EquipAccountProperty, value); } }

        [Label("机台号")]
        public static readonly Property<string> MachineNoProperty = P<MaintainPlanViewModel>.Register(e => e.MachineNo);
        /// <summary>
        /// Plain text, not derived from EquipAccount inside this class; it stays empty unless the
        /// builder sets it.
        /// </summary>
        public string MachineNo { get { return GetProperty(MachineNoProperty); } set { SetProperty(MachineNoProperty, value); } }

        [Label("设备型号")]
        public static readonly Property<string> ModelNameProperty = P<MaintainPlanViewModel>.Register(e => e.ModelName);
        /// <summary>
        /// Also copied text; changing the account reference does not update it.
        /// </summary>
        public string ModelName { get { return GetProperty(ModelNameProperty); } set { SetProperty(ModelNameProperty, value); } }

        [Label("车间")]
        public static readonly Property<string> WorkShopNameProperty = P<MaintainPlanViewModel>.Register(e => e.WorkShopName);
        /// <summary>
        /// The workshop name as text. Filters elsewhere use numeric workshop ids, not this name.
        /// </summary>
        public string WorkShopName { get { return GetProperty(WorkShopNameProperty); } set { SetProperty(WorkShopNameProperty, value); } }

        [Label("工序")]
        public static readonly Property<string> ProcessNameProperty = P<MaintainPlanViewModel>.Register(e => e.ProcessName);
        /// <summary>
        /// The process name as text, set independently of EquipAccount.
        /// </summary>
        public string ProcessName { get { return GetProperty(ProcessNameProperty); } set { SetProperty(ProcessNameProperty, value); } }

        [Label("项目周期")]
        public static readonly Property<decimal?> ProjectCycleProperty = P<MaintainPlanViewModel>.Register(e => e.ProjectCycle);
        /// <summary>
        /// Declared as decimal? here. MaintainProject.ProjectCycle is int? and
        /// MaintainProjectView.ProjectCycle is decimal, so cycle values copied into this row are
        /// widened to decimal.
        /// </summary>
        public decimal? ProjectCycle { get { return GetProperty(ProjectCycleProperty); } set { SetProperty(ProjectCycleProperty, value); } }

        [Label("保养日")]
        public static readonly Property<string> ActionDayProperty = P<MaintainPlanViewModel>.Register(e => e.ActionDay);
        /// <summary>
        /// Free text rather than a date or number, so no range or format is enforced.
        /// </summary>
        public string ActionDay { get { return GetProperty(ActionDayProperty); } set { SetProperty(ActionDayProperty, value); } }

        [Label("一月")]
        public static readonly Property<ExeState?> JanuaryProperty = P<MaintainPlanViewModel>.Register(e => e.January);
        /// <summary>
        /// The months run January to December as separate properties, each an optional ExeState.
        /// Null means no state has been set for that month. Code that fills a month must pick the
        /// property by name, because there is no indexed access.
        /// </summary>
        public ExeState? January { get { return GetProperty(JanuaryProperty); } set { SetProperty(JanuaryProperty, value); } }

        [Label("二月")]
        public static readonly Property<ExeState?> FebruaryProperty = P<MaintainPlanViewModel>.Register(e => e.February);
        public ExeState? February { get { return GetProperty(FebruaryProperty); } set { SetProperty(FebruaryProperty, value); } }

        [Label("三月")]
        public static readonly Property<ExeState?> MarchProperty = P<MaintainPlanViewModel>.Register(e => e.March);
        public ExeState? March { get { return GetProperty(MarchProperty); } set { SetProperty(MarchProperty, value); } }

        [Label("四月")]
        public static readonly Property<ExeState?> AprilProperty = P<MaintainPlanViewModel>.Register(e => e.April);
        public ExeState? April { get { return GetProperty(AprilProperty); } set { SetProperty(AprilProperty, value); } }

        [Label("五月")]
        public static readonly Property<ExeState?> MayProperty = P<MaintainPlanViewModel>.Register(e => e.May);
        public ExeState? May { get { return GetProperty(MayProperty); } set { SetProperty(MayProperty, value); } }

        [Label("六月")]
        public static readonly Property<ExeState?> JuneProperty = P<MaintainPlanViewModel>.Register(e => e.June);
        /// <summary>
        /// The month properties are independent of one another; setting June touches no other
        /// month.
        /// </summary>
        public ExeState? June { get { return GetProperty(JuneProperty); } set { SetProperty(JuneProperty, value); } }

        [Label("七月")]
        public static readonly Property<ExeState?> JulyProperty = P<MaintainPlanViewModel>.Register(e => e.July);
        public ExeState? July { get { return GetProperty(JulyProperty); } set { SetProperty(JulyProperty, value); } }

        [Label("八月")]
        public static readonly Property<ExeState?> AugustProperty = P<MaintainPlanViewModel>.Register(e => e.August);
        public ExeState? August { get { return GetProperty(AugustProperty); } set { SetProperty(AugustProperty, value); } }

        [Label("九月")]
        public static readonly Property<ExeState?> SeptemberProperty = P<MaintainPlanViewModel>.Register(e => e.September);
        public ExeState? September { get { return GetProperty(SeptemberProperty); } set { SetProperty(SeptemberProperty, value); } }

        [Label("十月")]
        public static readonly Property<ExeState?> OctoberProperty = P<MaintainPlanViewModel>.Register(e => e.October);
        public ExeState? October { get { return GetProperty(OctoberProperty); } set { SetProperty(OctoberProperty, value); } }

        [Label("十一月")]
        public static readonly Property<ExeState?> NovemberProperty = P<MaintainPlanViewModel>.Register(e => e.November);
        public ExeState? November { get { return GetProperty(NovemberProperty); } set { SetProperty(NovemberProperty, value); } }

        [Label("十二月")]
        public static readonly Property<ExeState?> DecemberProperty = P<MaintainPlanViewModel>.Register(e => e.December);
        /// <summary>
        /// December is the last of the twelve; there is no total or summary column.
        /// </summary>
        public ExeState? December { get { return GetProperty(DecemberProperty); } set { SetProperty(DecemberProperty, value); } }
    }
}
