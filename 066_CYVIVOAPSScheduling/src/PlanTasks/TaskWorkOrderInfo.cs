/*
 * A serializable data carrier for the work order information of one plan task. It holds
 * identifiers, customer and item, linked order codes, the planned amount, and planned, released
 * and crux completion times. It has no logic; every member is an auto-property.
 */
using CYVIVO.Core.WorkOrders;
using System;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 计划任务工单信息
    /// </summary>
    [Serializable]
    public class TaskWorkOrderInfo
    {
        public string TaskId { get; set; }

        public string Id { get; set; }

        public string Customer { get; set; }

        public string ItemName { get; set; }

        public string ItemCode { get; set; }

        public string ProcessTechOrder { get; set; }

        public string ProductionOrder { get; set; }

        public string SaleOrder { get; set; }

        public double PlanAmount { get; set; }

        /// <summary>
        /// The time fields and WorkOrderType are nullable, so an unset value stays null instead of
        /// taking a default.
        /// </summary>
        public DateTime? PlanStartTime { get; set; }

        public DateTime? PlanEndTime { get; set; }

        public DateTime? ReleaseStartTime { get; set; }

        public DateTime? ReleaseEndTime { get; set; }

        public string WorkOrder { get; set; }

        public string CombinedWrokCode { get; set; }

        public WorkOrderType? WorkOrderType { get; set; }

        public DateTime? CruxCompleteDate { get; set; }
    }
}
