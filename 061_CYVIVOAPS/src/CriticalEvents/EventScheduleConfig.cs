/*
 * Maps EventSchedule to the APS_EVENT_SCHEDULE table with all properties, then marks the
 * NextCriticalEventId column not required and ignores its foreign key, so a schedule can be saved
 * with no successor; phantoms are enabled.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Core;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.CriticalEvents
{
    class EventScheduleConfig : EntityConfig<EventSchedule>
    {
        protected override void ConfigMeta()
        {
            Meta
                .MapTable("APS_EVENT_SCHEDULE")
                .MapAllProperties()
            ;

            Meta.Property(EventSchedule.NextCriticalEventIdProperty).ColumnMeta.IsRequired = false;
            Meta.Property(EventSchedule.NextCriticalEventIdProperty).ColumnMeta.IgnoreFK();

            Meta.EnablePhantoms();
        }
    }
}
