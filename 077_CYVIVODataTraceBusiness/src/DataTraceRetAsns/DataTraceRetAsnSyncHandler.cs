/*
 * Handles a return-receipt push message. It finds the running trace main data for the message's
 * work order and throws a ValidationException if there is none or it has no flow instance.
 * Otherwise it records the receipt through DataTraceRetAsnController, then queues a workflow
 * message so the flow advances.
 */
using CYVIVO.ObjectModel;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.EventMessages.DataTrace.PushMsg.RetAsn;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.DataTrace.Activities.MessageQueue;

namespace CYVIVO.DataTrace.Business.DataTraceRetAsns
{
    public class DataTraceRetAsnSyncHandler : DataSyncPushHandler<RetAsnMsg>
    {
        public override void ExecuteSync(RetAsnMsg msg)
        {
            var workOrderId = msg.WorkOrderId;
            // 查找工单
            var mainData = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>().GetRunningTraceMainDataByWorkOrder(workOrderId);
            if (mainData == null)
            {
                throw new ValidationException("追溯主数据不存在。工单ID：{0}".L10nFormat(workOrderId));
            }
            // The flow instance id is needed for the queue message below, so it is checked before
            // anything is written.
            if (!mainData.FlowInstanceId.HasValue)
            {
                throw new ValidationException("追溯流程进度不存在".L10N());
            }
            // The queue message goes out after SynDataTrace returns, including when it found no
            // receipt and wrote nothing.
            AppRuntime.Service.Resolve<DataTraceRetAsnController>().SynDataTrace(msg, mainData);

            // 发送消息队列，驱动流程
            AppRuntime.Service.Resolve<DataTraceMqController>()
                .SendDataTraceWorkFlowQueueByEntityType(mainData.FlowInstanceId.Value, typeof(DataTraceRetAsn).FullName, mainData.Id);
        }

    }
}
