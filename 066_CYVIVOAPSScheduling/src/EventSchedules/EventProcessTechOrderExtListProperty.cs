/*
 * Registers an extension list property, named "EventProcessTechOrderList", on
 * EventProcessTechOrderViewModel that holds a list of EventSchedule, and gives static get and set
 * accessors for it. The nested config class marks the property with DontMapColumn in the view
 * model's metadata.
 */
using CYVIVO.Domain;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.APS.Scheduling.EventSchedules
{
    [CompiledPropertyDeclarer]
    public class EventProcessTechOrderExtListProperty
    {
        /// <summary>
        /// 事件进度清单属性
        /// </summary>
        public static readonly ListProperty<EntityList<EventSchedule>> EventProcessTechOrderListProperty = P<EventProcessTechOrderViewModel>.RegisterExtensionList<EntityList<EventSchedule>>("EventProcessTechOrderList", typeof(EventProcessTechOrderExtListProperty));

        internal class EventProTechOrderExtListPropertyConfig : EntityConfig<EventProcessTechOrderViewModel>
        {
            protected override void ConfigMeta()
            {
                this.Meta.Property(EventProcessTechOrderExtListProperty.EventProcessTechOrderListProperty).DontMapColumn();
            }
        }

        /// <summary>
        /// 获取事件进度清单属性值
        /// </summary>
        /// <param name="me">关键事件进度工作台对象</param>
        /// <returns>事件进度清单属性值</returns>
        public static EntityList<EventSchedule> GetCriticalEventScheduleList(EventProcessTechOrderViewModel me)
        {
            // Returns whatever was last stored through SetCriticalEventScheduleList.
            // GetProcessTechOrderList in the controller does not set this property when it builds
            // view models.
            return me.GetProperty(EventProcessTechOrderListProperty);
        }

        /// <summary>
        /// 设置事件进度清单属性值
        /// </summary>
        /// <param name="me">关键事件进度工作台对象</param>
        /// <param name="value">事件进度清单属性值</param>
        public static void SetCriticalEventScheduleList(EventProcessTechOrderViewModel me, EntityList<EventSchedule> value)
        {
            me.SetProperty(EventProcessTechOrderListProperty, value);
        }
    }
}
