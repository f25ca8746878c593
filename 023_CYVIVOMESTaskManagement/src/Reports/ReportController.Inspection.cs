/*
 * Checks whether a work order's inspection serial number entries have reached its planned
 * quantity.
 */
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.MES.TaskManagement.Reports
{
    public partial class ReportController
    {
        /// <summary>
        /// 工单的生产检验序列号条目是否已达到工单计划数
        /// </summary>
        /// <param name="workOrderId">工单Id</param>
        public virtual bool ValidateWorkOrderInspectionSnExceedPlanQty(double workOrderId)
        {
            var workOrder = RF.GetById<WorkOrder>(workOrderId);
            if (workOrder == null) return false;
            // Returns false when the work order is missing. For example, a plan of 10 with 10 or
            // more entries returns true.
            return Query<WorkOrderInspectionSn>().Where(p => p.WorkOrderId == workOrderId).Count() >= workOrder.PlanQty;
        }
    }
}
