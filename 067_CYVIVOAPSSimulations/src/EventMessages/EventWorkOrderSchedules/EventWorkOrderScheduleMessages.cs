/*
 * Defines a batch lookup of critical event progress by work order number, and the row it returns.
 * Each row ties a work order and process tech order code to one critical event and its dates.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.APS.EventWorkOrderSchedules
{
    /// <summary>
    /// 事件工单进度查询
    /// </summary>
    public interface IEventWorkOrderSchedule
    {
        /// <summary>
        /// Takes a list of work order numbers and returns read-only progress rows, one
        /// WorkOrderScheduleInfo per entry.
        /// </summary>
        IReadOnlyList<WorkOrderScheduleInfo> EventWorkOrderSchedule(List<string> workOrderNo);
    }

    /// <summary>
    /// 工单的关键事件进度
    /// </summary>
    [Serializable]
    public class WorkOrderScheduleInfo
    {
        public string WorkOrderNo { get; set; }

        public string ProcessTechOrderCode { get; set; }

        public string CriticalEventCode { get; set; }

        public string CriticalEventName { get; set; }

        /// <summary>
        /// The three dates are nullable, so a row can exist before its guidance, planned or actual
        /// finish is known.
        /// </summary>
        public DateTime? GuidanceFinishDate { get; set; }

        public DateTime? PlanFinishDate { get; set; }

        public DateTime? ActualFinishDate { get; set; }
    }
}
