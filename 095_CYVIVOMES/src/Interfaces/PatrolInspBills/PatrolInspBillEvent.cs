/*
 * Implements IPatrolInspBillEvent by passing the work-order ids to
 * WorkOrderController.GetProcessIdList, resolved from AppRuntime.Service, and returning that list
 * unchanged.
 */
using System.Collections.Generic;
using CYVIVO.EventMessages.PatrolInspBills;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.MES.Interfaces.PatrolInspBills
{
    public class PatrolInspBillEvent : IPatrolInspBillEvent
    {
        public List<double> GetProcessList(List<double> woIds)
        {
            return AppRuntime.Service.Resolve<WorkOrderController>().GetProcessIdList(woIds);
        }
    }
}
