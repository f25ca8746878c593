/*
 * Handles a return bill audit message: finds the running trace main data for the message's work
 * order, lets DataTraceRetAsnController apply the audit, then queues a workflow message for this
 * entity type. Both checks must pass first, otherwise a ValidationException is thrown before
 * AuditSyncDataTrace runs.
 */
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.EventMessages.DataTrace.PushMsg.RetAsn;
using CYVIVO.Services;
using CYVIVO.Domain.Validation;

namespace CYVIVO.DataTrace.Business.DataTraceRetAsns
{
    public class DataTraceRetAsnAuditSyncHandler : DataSyncPushHandler<RetAsnAuditMsg>
    {
        public override void ExecuteSync(RetAsnAuditMsg msg)
        {
            var workOrderId = msg.WorkOrderId;
            var traceMainData = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>().GetRunningTraceMainDataByWorkOrder(workOrderId);
            if (traceMainData == null)
                throw new ValidationException("追溯主数据不存在。工单ID：{0}".L10nFormat(workOrderId));
            // The flow instance id is required because the queue message at the end is addressed
            // by it.
            if (traceMainData.FlowInstanceId == null)
                throw new ValidationException("追溯流程进度不存在".L10N());

            AppRuntime.Service.Resolve<DataTraceRetAsnController>().AuditSyncDataTrace(msg, traceMainData);

            // Sent only after AuditSyncDataTrace returns; if that call throws, no workflow message
            // goes out for this audit.
            AppRuntime.Service.Resolve<DataTraceMqController>().SendDataTraceWorkFlowQueueByEntityType(traceMainData.FlowInstanceId.Value, typeof(DataTraceRetAsn).FullName, traceMainData.Id);
        }
    }
}
