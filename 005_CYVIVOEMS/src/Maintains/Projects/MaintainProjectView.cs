/*
 * Defines a read-only summary entity backed by a query rather than a table. MaintainProject rows
 * are joined to their MaintainPlan and grouped by plan id, equipment account, plan begin date and
 * project cycle, giving one row for each distinct cycle within a plan. Both Id and PlanId are
 * filled from the plan's id.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.EMS.Maintains.Plans;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Maintains.Projects
{
    /// <summary>
    /// 保养项目视图：每个保养计划按项目周期汇总一行
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("保养项目视图")]
    public class MaintainProjectView : Entity<double>
    {
        [Label("保养计划ID")]
        public static readonly Property<double> PlanIdProperty = P<MaintainProjectView>.Register(e => e.PlanId);
        /// <summary>
        /// Taken from the joined plan's Id, the same value that fills the entity Id.
        /// </summary>
        public double PlanId { get { return GetProperty(PlanIdProperty); } set { SetProperty(PlanIdProperty, value); } }

        [Label("设备台账ID")]
        public static readonly Property<double> EquipAccountIdProperty = P<MaintainProjectView>.Register(e => e.EquipAccountId);
        /// <summary>
        /// Taken from the plan, not from the project row's own EquipAccountId.
        /// </summary>
        public double EquipAccountId { get { return GetProperty(EquipAccountIdProperty); } set { SetProperty(EquipAccountIdProperty, value); } }

        [Label("计划开始日期")]
        public static readonly Property<DateTime> BeginDateProperty = P<MaintainProjectView>.Register(e => e.BeginDate);
        /// <summary>
        /// The plan's PlanBeginDate; it is part of the grouping key.
        /// </summary>
        public DateTime BeginDate { get { return GetProperty(BeginDateProperty); } set { SetProperty(BeginDateProperty, value); } }

        [Label("项目周期")]
        public static readonly Property<decimal> ProjectCycleProperty = P<MaintainProjectView>.Register(e => e.ProjectCycle);
        /// <summary>
        /// A grouping key. For example, a plan whose items have cycles 1, 1 and 3 gives two rows,
        /// one with cycle 1 and one with cycle 3.
        /// </summary>
        public decimal ProjectCycle { get { return GetProperty(ProjectCycleProperty); } set { SetProperty(ProjectCycleProperty, value); } }
    }

    internal class MaintainProjectViewConfig : EntityConfig<MaintainProjectView>
    {
        /// <summary>
        /// The view is declared as a Func so that the framework builds the query when it needs it.
        /// </summary>
        protected override void ConfigMeta()
        {
            // 保养项目关联保养计划，按计划与项目周期分组
            Func<IQuery> view = () => DB.Query<MaintainProject>()
                .Join<MaintainPlan>((pj, pl) => pj.MaintainPlanId == pl.Id)
                .Select((pj, pl) => new { ID = pl.Id, PLAN_ID = pl.Id, EQUIP_ACCOUNT_ID = pl.EquipAccountId, BEGIN_DATE = pl.PlanBeginDate, PROJECT_CYCLE = pj.ProjectCycle })
                .GroupBy((pj, pl) => new { Id = pl.Id, EquipAccountId = pl.EquipAccountId, PlanBeginDate = pl.PlanBeginDate, ProjectCycle = pj.ProjectCycle }).ToQuery();

            // MapView maps the entity onto the query above instead of onto a table, and every
            // registered property is mapped onto the query's selected columns.
            Meta.MapView(view).MapAllProperties();
        }
    }
}
