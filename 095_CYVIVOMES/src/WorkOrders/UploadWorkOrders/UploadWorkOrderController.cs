/*
 * Controller that checks whether a work order's state allows an ERP upload. UploadWorkOrderErp
 * runs that check through VerifyWorkOrderState.
 */
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;

namespace CYVIVO.MES.WorkOrders.UploadWorkOrders
{
    public class UploadWorkOrderController : DomainController
    {
        public virtual void UploadWorkOrderErp(WorkOrder values)
        {
            if (VerifyWorkOrderState(values))
            {
            }
        }

        public virtual bool VerifyWorkOrderState(WorkOrder workOrder)
        {

            // The list is rebuilt on each call. A state outside these three (waiting release,
            // cancelled, not matched) makes the method return false.
            List<WorkOrderState> listStatus = new List<WorkOrderState>()
            {
                WorkOrderState.WAIT_RELEASE,//待下达（待审核）
                WorkOrderState.CANCEL,//类型（已取消）
                WorkOrderState.NOT_MATCH//不匹配
            };
            return listStatus.Contains(workOrder.State);
        }
    }
}
