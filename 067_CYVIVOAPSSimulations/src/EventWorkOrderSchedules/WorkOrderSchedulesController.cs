/*
 * Fetches the event work order schedule records for the given work order numbers, has
 * CalGuidanceTimeHandler work out guidance finish dates on them, then copies each record into a
 * WorkOrderScheduleInfo. The handler step comes before the copy, because the copy reads
 * GuidanceFinishDate along with the plan and actual dates.
 */
using CYVIVO;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.Scheduling;
using CYVIVO.APS.Scheduling.EventWorkOrderSchedules;
using CYVIVO.APS.Simulations.EventSchedules;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.APS;
using CYVIVO.EventMessages.APS.EventWorkOrderSchedules;
using CYVIVO.Services;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.EventWorkOrderSchedules
{
	public class WorkOrderSchedulesController : DomainController, IEventWorkOrderSchedule //事件工单进度
	{
    //根据工单号查询事件工单进度
    public IReadOnlyList<WorkOrderScheduleInfo> EventWorkOrderSchedule(List<string> workOrderNo)
    {
      List<WorkOrderScheduleInfo> workOrderSchedule = new List<WorkOrderScheduleInfo>();

      var eventWorkOrderSchedule = AppRuntime.Service.Resolve<EventWorkOrderScheduleController>().GetWorkOrderScheduleList(workOrderNo);
      // The handler is given a new list built by ToList from the same retrieved records.
      CalGuidanceTimeHandler handler = new CalGuidanceTimeHandler(eventWorkOrderSchedule.ToList());
      handler.CalGuidanceEventWorkOrderScheduleFinishDate();

      // Results keep the order of the retrieved records; if none come back, an empty list is
      // returned.
      eventWorkOrderSchedule.ForEach(x =>
         {
           WorkOrderScheduleInfo workOrder = new WorkOrderScheduleInfo
           {
             WorkOrderNo = x.WorkOrderCode, 
             ProcessTechOrderCode = x.ProcessTechOrderCode,
             CriticalEventCode = x.CriticalEventCode,
             CriticalEventName = x.CriticalEventName,
             GuidanceFinishDate = x.GuidanceFinishDate,
             PlanFinishDate = x.PlanFinishDate,
             ActualFinishDate = x.ActualFinishDate
           };

           workOrderSchedule.Add(workOrder);
         });
      

      return workOrderSchedule;
    }
  }
}
