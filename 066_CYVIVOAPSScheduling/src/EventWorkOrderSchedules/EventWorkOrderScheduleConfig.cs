/*
 * Maps the entity to table APS_EVENT_WORKORDER_SCHEDULE with all properties. The next-row id
 * column is optional and has no foreign key. Phantoms are enabled for the entity.
 */
using CYVIVO.MetaModel;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.Domain;

namespace CYVIVO.APS.Scheduling.EventWorkOrderSchedules
{
    internal class EventWorkOrderScheduleConfig : EntityConfig<EventWorkOrderSchedule>
    {

        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_EVENT_WORKORDER_SCHEDULE")
                .MapAllProperties();

			Meta.Property(EventWorkOrderSchedule.NextCriticalEventIdProperty).ColumnMeta.IsRequired=false;
			Meta.Property(EventWorkOrderSchedule.NextCriticalEventIdProperty).ColumnMeta.IgnoreFK();
			Meta.EnablePhantoms();
        
        }
    }
}
