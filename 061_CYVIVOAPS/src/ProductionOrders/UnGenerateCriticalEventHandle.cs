/*
 * Loads the event schedules of the given process tech orders and marks each as Deleted without
 * saving, leaving the save to the caller's transaction, as UnGeneratePTOrderHandle does.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Domain;

namespace CYVIVO.APS.ProductionOrders
{
    public class UnGenerateCriticalEventHandle
    {
        /// <summary>
        ///     将关键事件计划日志信息转化为待删除状态
        /// </summary>
        /// <param name="processTechOrders"></param>
        public EntityList<EventSchedule> UnGenerateEventSchedule(List<ProcessTechOrder> processTechOrders)
        {
            var ids = processTechOrders.Select(p => p.Id).ToList();
            var schedules = AppRuntime.Service.Resolve<CriticalEventController>().GetEventScheduleList(ids);
            schedules.ForEach(p => p.PersistenceStatus = PersistenceStatus.Deleted);
            return schedules;
        }
    }
}
