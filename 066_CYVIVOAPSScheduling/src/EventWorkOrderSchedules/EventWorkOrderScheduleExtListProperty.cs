/*
 * Attaches a list of EventWorkOrderSchedule rows to EventWorkOrderScheduleViewModel as an
 * extension property, with static get and set accessors. The nested config marks the property
 * DontMapColumn, so it is never read from or written to a table. The list is empty of data until
 * code fills it through SetEventWorkOrderScheduleList.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Scheduling.EventWorkOrderSchedules
{
    [CompiledPropertyDeclarer]
    public class EventWorkOrderScheduleExtListProperty
    {
        public static readonly ListProperty<EntityList<EventWorkOrderSchedule>> EventWorkOrderScheduleListProperty = P<EventWorkOrderScheduleViewModel>.RegisterExtensionList<EntityList<EventWorkOrderSchedule>>("EventWorkOrderScheduleExtList", typeof(EventWorkOrderScheduleExtListProperty));


        public static EntityList<EventWorkOrderSchedule> GetEventWorkOrderScheduleList(EventWorkOrderScheduleViewModel me)
        {
            return me.GetProperty(EventWorkOrderScheduleListProperty);
        }
        
        public static void SetEventWorkOrderScheduleList(EventWorkOrderScheduleViewModel me, EntityList<EventWorkOrderSchedule> value)
        {
			me.SetProperty(EventWorkOrderScheduleListProperty,value);
        }

		internal class EventWorkOrderScheduleExtListPropertyConfig:EntityConfig<EventWorkOrderScheduleViewModel>
		{
			protected override void ConfigMeta()
			{
                Meta.Property(EventWorkOrderScheduleListProperty).DontMapColumn();
			}
		}
    }

}
