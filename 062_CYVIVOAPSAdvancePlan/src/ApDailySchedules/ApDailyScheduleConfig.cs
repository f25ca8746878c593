/*
 * Maps the entity to APS_AP_DAILY_SCHEDULE with all registered properties, sizes the remark column
 * at 4000 and enables phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.AdvancePlan.ApDailySchedules
{
    class ApDailyScheduleConfig : EntityConfig<ApDailySchedule>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_AP_DAILY_SCHEDULE")
                .MapAllProperties();
            Meta.Property(ApDailySchedule.RemarkProperty).ColumnMeta.HasLength(4000);

            Meta.EnablePhantoms();
        }
    }
}
