/*
 * Entity with a double key that carries one row per check plan and project cycle, filled from the
 * grouped query in CheckProjectViewViewConfig. Each value is a managed property: a static Property
 * registered through P<CheckProjectView>.Register, plus a CLR wrapper that reads and writes it
 * with GetProperty and SetProperty.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.EMS.Checks.Plans;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.EMS.Fittings;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Checks.Projects
{
    /// <summary>
    /// 点检项目视图
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("点检项目视图")]
    public class CheckProjectView:Entity<double>
    {
        #region PlanId
        /// <summary>
        /// 点检计划ID
        /// </summary>
        [Label("点检计划ID")]
        public static readonly Property<double> PlanIdProperty = P<CheckProjectView>.Register(e => e.PlanId);
        /// <summary>
        /// 点检计划ID
        /// </summary>
        [Label("点检计划ID")]
        public double PlanId
        {
            // PlanId is taken from the plan's Id in the view query, and that same value also feeds
            // the entity's Id column.
            get { return GetProperty(PlanIdProperty); }
            set { SetProperty(PlanIdProperty, value); }
        }
        #endregion

        #region EquipAccountId
        /// <summary>
        /// 设备台账ID
        /// </summary>
        [Label("设备台账ID")]
        public static readonly Property<double> EquipAccountIdProperty = P<CheckProjectView>.Register(e => e.EquipAccountId);
        /// <summary>
        /// 设备台账ID
        /// </summary>
        [Label("设备台账ID")]
        public double EquipAccountId
        {
            // Copied from the check plan's EquipAccountId, not from the project.
            get { return GetProperty(EquipAccountIdProperty); }
            set { SetProperty(EquipAccountIdProperty, value); }
        }
        #endregion

        #region CheckCycleType
        /// <summary>
        /// 周期类型
        /// </summary>
        [Label("周期类型")]
        public static readonly Property<CheckCycleType> CheckCycleTypeProperty = P<CheckProjectView>.Register(e => e.CheckCycleType);
        /// <summary>
        /// 周期类型
        /// </summary>
        [Label("周期类型")]
        public CheckCycleType CheckCycleType
        {
            // The cycle type comes from the check plan, while the cycle length in ProjectCycle
            // comes from the project.
            get { return GetProperty(CheckCycleTypeProperty); }
            set { SetProperty(CheckCycleTypeProperty, value); }
        }
        #endregion

        #region CheckDate
        /// <summary>
        /// 点检日期
        /// </summary>
        [Label("点检日期")]
        public static readonly Property<DateTime> CheckDateProperty = P<CheckProjectView>.Register(e => e.CheckDate);
        /// <summary>
        /// 点检日期
        /// </summary>
        [Label("点检日期")]
        public DateTime CheckDate
        {
            // The check plan's CheckDate, carried unchanged into each grouped row of that plan.
            get { return GetProperty(CheckDateProperty); }
            set { SetProperty(CheckDateProperty, value); }
        }
        #endregion

        #region ProjectCycle
        /// <summary>
        /// 周期
        /// </summary>
        [Label("周期")]
        public static readonly Property<decimal> ProjectCycleProperty = P<CheckProjectView>.Register(e => e.ProjectCycle);
        /// <summary>
        /// 周期
        /// </summary>
        [Label("周期")]
        public decimal ProjectCycle
        {
            // ProjectCycle is the only value taken from CheckProject. Because grouping includes
            // it, a plan whose projects have cycles 7 and 30 yields two rows with the same plan
            // Id.
            get { return GetProperty(ProjectCycleProperty); }
            set { SetProperty(ProjectCycleProperty, value); }
        }
        #endregion

    }
}
