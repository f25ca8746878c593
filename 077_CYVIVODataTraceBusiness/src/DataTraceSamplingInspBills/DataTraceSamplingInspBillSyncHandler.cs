/*
 * Handles a pushed SamplingInspBillMsg. It finds the running trace main data for the message's
 * work order and throws a ValidationException if that data or its flow instance is missing. It
 * then syncs the message into bill data and queues a workflow step keyed by the bill's entity type
 * name.
 */
namespace CYVIVO.DataTrace.Business.DataTraceSamplingInspBills
{
    using CYVIVO.DataSync.DataSyncPush;
    using CYVIVO.DataTrace.Activities.MessageQueue;
    using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
    using CYVIVO.DataTrace.TraceMainDatas;
    using CYVIVO.Domain.Validation;
    using CYVIVO.EventMessages.DataTrace.PushMsg.SamplingInspBill;

    public class DataTraceSamplingInspBillSyncHandler : DataSyncPushHandler<SamplingInspBillMsg>
    {
        public override void ExecuteSync(SamplingInspBillMsg msg)
        {
            double workOrderId = msg.WorkOrderId;


            var xController = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>();
            TraceMainData xMainData = xController.GetRunningTraceMainDataByWorkOrder(workOrderId);
            if (xMainData is null)
            {
                throw new ValidationException("追溯主数据不存在。工单ID：{0}".L10nFormat(workOrderId));
            }

            if (!xMainData.FlowInstanceId.HasValue)
            {
                throw new ValidationException("追溯流程进度不存在。工单ID：{0}".L10nFormat(workOrderId));
            }

            //数据同步
            var xBllController = AppRuntime.Service.Resolve<DataTraceSamplingInspBillController>();
            xBllController.SynDataTrace(msg, xMainData);


            //驱动流程按轨迹类型
            var xFlowController = AppRuntime.Service.Resolve<DataTraceMqController>();
            // This runs only after SynDataTrace returns, so no workflow message is sent when the
            // sync throws.
            xFlowController.SendDataTraceWorkFlowQueueByEntityType(xMainData.FlowInstanceId.Value, typeof(DataTraceSamplingInspBill).FullName, xMainData.Id);

        }
    }
}
