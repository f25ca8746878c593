/*
 * Registers an extension list property on EventWorkOrderScheduleViewModel that holds
 * EventWorkOrderSchedule entities, with static helpers that read and write it through the view
 * model's property store. The nested config marks the property with DontMapColumn, so no database
 * column backs it.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Scheduling.EventWorkOrderSchedules
{
    /// <summary>
    /// 工单事件进度视图模型的事件进度列表扩展属性
    /// </summary>
    [CompiledPropertyDeclarer]
    public class EventWorkOrderExtListProperty
    {
        public static readonly ListProperty<EntityList<EventWorkOrderSchedule>> EventWorkOrderListProperty =
            P<EventWorkOrderScheduleViewModel>.RegisterExtensionList("EventWorkOrderList",
                typeof(EventWorkOrderExtListProperty));

        public static EntityList<EventWorkOrderSchedule> GetCriticalEventScheduleList(EventWorkOrderScheduleViewModel me)
        {
            return me.GetProperty(EventWorkOrderListProperty);
        }

        public static void SetCriticalEventScheduleList(EventWorkOrderScheduleViewModel me, EntityList<EventWorkOrderSchedule> value)
        {
            me.SetProperty(EventWorkOrderListProperty, value);
        }



        internal class EventWorkOrderExtListPropertyConfig : EntityConfig<EventWorkOrderScheduleViewModel>
        {
            protected override void ConfigMeta()
            {
                // Without DontMapColumn, the metadata would treat the list as a mapped column of
                // the view model.
                Meta.Property(EventWorkOrderListProperty).DontMapColumn();
            }

        }

    }
}
