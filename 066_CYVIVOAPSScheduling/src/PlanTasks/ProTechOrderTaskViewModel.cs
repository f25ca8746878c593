/*
 * Serializable record of a process tech order's scheduled start and end times, with numeric ids
 * for the order and for its start and end resources.
 */
using System;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    [Serializable]
    public class ProTechOrderTaskViewModel
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public double StartRedsId { get; set; }
        public double EndResId { get; set; }
        public double ProcessTechOrderId { get; set; }
    }
}
