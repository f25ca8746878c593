/*
 * Maps PlanTaskDetail to table APS_PLAN_TASK_DTL with every registered property as a column,
 * disables phantoms and data sync, and indexes both foreign-key columns.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    internal class PlanTaskDetailConfig : CYVIVO.MetaModel.EntityConfig<PlanTaskDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_PLAN_TASK_DTL").MapAllProperties();
            Meta.DisablePhantoms();
            Meta.DisableDataSync();
            Meta.Property(PlanTaskDetail.PlanTaskIdProperty).ColumnMeta.HasIndex();
            Meta.Property(PlanTaskDetail.ProcessTechTaskIdProperty).ColumnMeta.HasIndex();
        }
    }
}
