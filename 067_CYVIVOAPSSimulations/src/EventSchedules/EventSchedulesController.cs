/*
 * Returns the event schedules of one process tech order with their guidance finish dates computed.
 * The schedules are loaded through the scheduling module's CriticalEventScheduleController and
 * passed to CalGuidanceTimeHandler before being returned.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.Core.Common;
using System.Linq;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProcessTechOrders;
using System.Linq.Expressions;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.APS.Scheduling.EventSchedules;

namespace CYVIVO.APS.Simulations.EventSchedules
{
    public class EventSchedulesController : DomainController
    {

        /// <summary>
        /// 设置指导完成时间
        /// </summary>
        /// <param name="processTechOrderId"></param>
        public virtual EntityList<EventSchedule> GetEventScheduleList(double processTechOrderId)
        {
            // The controller is resolved from the application's service container, not created
            // directly.
            var processTechTaskSchedulingController = AppRuntime.Service.Resolve<CYVIVO.APS.Scheduling.EventSchedules.CriticalEventScheduleController>();
            var eventScheduleList = processTechTaskSchedulingController.GetEventScheduleList(processTechOrderId);
            var calGuidanceTimeHandler = new CalGuidanceTimeHandler(eventScheduleList.ToList());
            // Must run before the return, so that callers receive schedules whose guidance finish
            // dates have already been computed.
            calGuidanceTimeHandler.CalGuidanceFinishDate();
            return eventScheduleList;
        }
    }
}
