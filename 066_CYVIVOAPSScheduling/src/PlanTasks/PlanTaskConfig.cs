/*
 * Maps PlanTask storage onto APS_PLAN_TASK, switches off phantoms and data sync, and indexes the
 * resource reference.
 */
using CYVIVO.MetaModel;
using CYVIVO.APS.SubResStrategys;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    internal class PlanTaskConfig : EntityConfig<PlanTask>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_PLAN_TASK").MapAllProperties();
            Meta.DisablePhantoms();
            Meta.DisableDataSync();
            // Adds an index on the ResourceId column.
            Meta.Property(PlanTask.ResourceIdProperty).ColumnMeta.HasIndex();
        }
    }
}
