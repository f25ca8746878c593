/*
 * Holds one owner row per schedule and user, produced by GetCriticalEventFlowNodeOwner and grouped
 * by EventScheduleId for the urge list.
 */
using System.Collections.Concurrent;
using CYVIVO.Domain;
using CYVIVO.EventMessages;

namespace CYVIVO.APS.Simulations.EventWorkOrderUrges
{
    public class EventWorkOrderUrgeData
    {
        public double EventScheduleId { get; set; }

        public double UserId { get; set; }
        
        public double EmployeeId { get; set; }

        public string UserCode { get; set; }

        public string UserName { get; set; }
    }
}
