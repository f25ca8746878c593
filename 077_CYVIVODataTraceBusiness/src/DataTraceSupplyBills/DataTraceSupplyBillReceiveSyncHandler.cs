/*
 * Handles supply-bill receive messages. It finds the running trace main data for the message's
 * work order and throws a validation error when none exists or it has no flow instance. Otherwise
 * it passes the message and main data to ReceiveDataTrace. No workflow queue message is sent
 * afterwards.
 */
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.DataTrace.PushMsg.SupplyBill;
using CYVIVO.Services;
using System;

namespace CYVIVO.DataTrace.Business.DataTraceSupplyBills
{
    public class DataTraceSupplyBillReceiveSyncHandler : DataSyncPushHandler<SupplyBillReceiveMsg>
    {
        public override void ExecuteSync(SupplyBillReceiveMsg msg)
        {
            Double workOrderId = msg.WorkOrderId;
            var mainData = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>()
                .GetRunningTraceMainDataByWorkOrder(workOrderId);
            if (mainData == null)
            {
                throw new ValidationException(StringExtension.L10nFormat("追溯主数据不存在。工单ID：{0}", workOrderId));
            }
            if (mainData.FlowInstanceId == null)
            {
                throw new ValidationException(StringExtension.L10nFormat("追溯流程进度不存在。工单ID：{0}", workOrderId));
            }
            AppRuntime.Service.Resolve<DataTraceSupplyBillController>().ReceiveDataTrace(msg,mainData);
        }
    }
}
