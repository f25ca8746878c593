/*
 * Plain property bag pairing production order, process tech task and plan task ids with task plan
 * status and order state.
 */
using CYVIVO.APS.Common.Schedulings;
using System;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    public class TasksReleaseViewModel
    {
        public Double ProductOrderId { get; set; }

        public Double ProcessTechTaskId { get; set; }

        public String PlanTaskId { get; set; }

        public TaskPlanStatus Status { get; set; }

        public ProcessTechOrderState OrderState { get; set; }
    }
}
