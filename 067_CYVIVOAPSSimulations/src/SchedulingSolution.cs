/*
 * Holds the result of one scheduling run as plain collections: the production tasks, special times
 * to add, special times to remove keyed by a double ID, manual efficiency entries and the task
 * causes. It is marked serializable, and the constructor creates three of the lists empty.
 */
using System;
using System.Collections.Generic;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Domain;
using CYVIVO.APS.Common.SpecialTimes;
using CYVIVO.APS.Scheduling.PlanTaskCauses;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Scheduling.ManualEfficients;
using CYVIVO.EventMessages;
namespace CYVIVO.APS.Simulations
{
    /// <summary>
    /// 排程解决方案
    /// </summary>
    [Serializable]
    public class SchedulingSolution
    {
        public SchedulingSolution()
        {
            ProductionTaskList = new List<ProductionTaskInfo>();
            NewSpecialTimeList = new List<SpecialTime>();
            ManualEfficientList = new List<ManualEfficient>();
        }
        public List<ProductionTaskInfo> ProductionTaskList { get; set; }
        public List<SpecialTime> NewSpecialTimeList { get; set; }
        /// <summary>
        /// The constructor does not create this one, so it stays null until it is assigned.
        /// </summary>
        public Dictionary<double, List<DateTime>> DelSpecialTimeList { get; set; }
        public List<ManualEfficient> ManualEfficientList { get;  set; }
        public EntityList<PlanTaskCause> PlanTaskCauses { get; set; }
    }
}
