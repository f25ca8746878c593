/*
 * Defines an equipment check plan. Each plan is tied to one equipment account and has a cycle
 * type, a check date, an execution state and a lazily loaded list of CheckProject items. The
 * config maps it to EMS_CHECK_PLAN with phantoms enabled. CheckRecord derives from this class and
 * maps to the same table, so properties added here also appear on records.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.EMS.Checks.Projects;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.EMS.Maintains.Plans;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Checks.Plans
{
    /// <summary>
    /// 设备点检计划
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("设备点检计划")]
    public class CheckPlan : DataEntity
    {
        /// <summary>
        /// 点检项目
        /// </summary>
        public static readonly ListProperty<EntityList<CheckProject>> ProjectListProperty = P<CheckPlan>.RegisterList(e => e.ProjectList);
        /// <summary>
        /// This list has no setter. Items are fetched on first access through GetLazyList, and each
        /// CheckProject points back to its plan through the parent CheckPlanId.
        /// </summary>
        public EntityList<CheckProject> ProjectList { get { return GetLazyList(ProjectListProperty); } }

        /// <summary>
        /// 设备台账
        /// </summary>
        [Label("设备台账")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<CheckPlan>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Normal);
        /// <summary>
        /// The equipment account reference uses a non-nullable double id read through GetRefId.
        /// </summary>
        public double EquipAccountId { get { return (double)GetRefId(EquipAccountIdProperty); } set { SetRefId(EquipAccountIdProperty, value); } }

        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<CheckPlan>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount { get { return GetRefEntity(EquipAccountProperty); } set { SetRefEntity(EquipAccountProperty, value); } }

        [Label("周期类型")]
        public static readonly Property<CheckCycleType> CheckCycleTypeProperty = P<CheckPlan>.Register(e => e.CheckCycleType);
        public CheckCycleType CheckCycleType { get { return GetProperty(CheckCycleTypeProperty); } set { SetProperty(CheckCycleTypeProperty, value); } }

        [Label("点检日期")]
        public static readonly Property<DateTime> CheckDateProperty = P<CheckPlan>.Register(e => e.CheckDate);
        public DateTime CheckDate { get { return GetProperty(CheckDateProperty); } set { SetProperty(CheckDateProperty, value); } }

        [Label("执行状态")]
        public static readonly Property<CheckExeState> ExeStateProperty = P<CheckPlan>.Register(e => e.ExeState);
        public CheckExeState ExeState { get { return GetProperty(ExeStateProperty); } set { SetProperty(ExeStateProperty, value); } }
    }

    internal class CheckPlanConfig : EntityConfig<CheckPlan>
    {
        protected override void ConfigMeta()
        {
            // CheckRecord's config uses this same table name, so both types are stored in the same
            // table.
            Meta.MapTable("EMS_CHECK_PLAN").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
