/*
 * Serializable containers for the outcome of releasing plan tasks. A result holds the released
 * rows and a list of per-task errors. Both lists start out empty rather than null, so callers can
 * add items or iterate without first creating them.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    [Serializable]
    public class PlanReleaseResult
    {
        public List<PlanReleaseData> Data { get; set; } = new List<PlanReleaseData>();
        public List<PlanTaskError> Errors { get; set; } = new List<PlanTaskError>();
        
    }

    [Serializable]
    public class PlanReleaseData
    {
        public string Customer { get; set; }
        public string Item { get; set; }
        public string ProcessTechOrder { get; set; }
        public string ProductionOrder { get; set; }
        public string SaleOrder { get; set; }
        public double PlanAmount { get; set; }
        public DateTime? PlanStartTime { get; set; }
        public DateTime? PlanEndTime { get; set; }
        public string WorkOrder { get; set; }
    }

    [Serializable]
    public class PlanTaskError
    {
        /// <summary>
        /// Both values are stored as given; nothing checks for null or empty text.
        /// </summary>
        public PlanTaskError(string planTaskId, string message)
        {
            PlanTaskId = planTaskId;
            Message = message;
        }
        public string Message { get; set; }

        public string PlanTaskId { get; set; }
    }
}
