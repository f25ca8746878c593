/*
 * Handles supply-bill push messages. It finds the running trace main data for the work order and
 * throws a validation error when it is missing or has no flow instance. It then writes the trace
 * bill through SynDataTrace and queues a workflow message for that flow instance, tagged with the
 * trace bill entity type and main data id.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.DataTrace.PushMsg.SupplyBill;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.Services;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.MES.WorkOrders;
using CYVIVO.WMS.Shipment;

namespace CYVIVO.DataTrace.Business.DataTraceSupplyBills
{
    public class DataTraceSupplyBillSyncHandler : DataSyncPushHandler<SupplyBillMsg>
    {
        public override void ExecuteSync(SupplyBillMsg msg)
        {
            Double workOrderId = msg.WorkOrderId;
            var mainData = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>()
                .GetRunningTraceMainDataByWorkOrder(workOrderId);
            if (mainData == null)
            {
                throw new ValidationException(StringExtension.L10nFormat("追溯主数据不存在。工单ID：{0}", workOrderId));
            }
            // The flow instance is checked up front because the queue call below reads its Value.
            if (mainData.FlowInstanceId == null)
            {
                throw new ValidationException(StringExtension.L10nFormat("追溯流程进度不存在。工单ID：{0}", workOrderId));
            }
            AppRuntime.Service.Resolve<DataTraceSupplyBillController>().SynDataTrace(msg, mainData);

            // The queue message is sent once SynDataTrace returns, including when that call ended
            // early because the supply bill was not found.
            AppRuntime.Service.Resolve<DataTraceMqController>().SendDataTraceWorkFlowQueueByEntityType(mainData.FlowInstanceId.Value, typeof(DataTraceSupplyBill).FullName, mainData.Id);
        }

    }
}
