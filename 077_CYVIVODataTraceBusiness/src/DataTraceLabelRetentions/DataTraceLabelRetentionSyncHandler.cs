/*
 * Handles an incoming label retention message by finding the running trace main data for the
 * message's work order, writing the retention data into it, and then queueing a workflow
 * notification for that trace's flow instance. The sync runs before the queue message, so when the
 * sync throws no notification is sent.
 */
using CYVIVO.Core.Common;

using CYVIVO.DataSync;
using CYVIVO.DataSync.DataSyncPush;

using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;

using CYVIVO.EventMessages.DataTrace.PushMsg.LabelRetention;

namespace CYVIVO.DataTrace.Business.DataTraceLabelRetentions
{
    /// <summary>
    /// 标签留样单数据同步处理
    /// </summary>
    public class DataTraceLabelRetentionSyncHandler : DataSyncPushHandler<LabelRetentionMsg>
    {
        public override void ExecuteSync(LabelRetentionMsg msg)
        {
            var workOrderId = msg.WorkOrderId;
            var mainData = AppRuntime.Service.Resolve<DataTraceWorkFlows.WorkOrder.WorkOrderDataTraceWorkFlowController>().GetRunningTraceMainDataByWorkOrder(workOrderId);
            // Both checks throw a ValidationException, so a message for a work order with no
            // running trace, or whose trace has no flow instance, is never synced.
            if (mainData == null)
            {
                throw new ValidationException("追溯主数据不存在。工单ID：{0}".L10nFormat(workOrderId));
            }
            if (!mainData.FlowInstanceId.HasValue)
            {
                throw new ValidationException("追溯流程进度不存在".L10N());
            }
            AppRuntime.Service.Resolve<DataTraceLabelRetentionController>().SynDataTrace(msg, mainData);
            // The message carries the flow instance id, the retention entity's full type name and
            // the trace main data id.
            AppRuntime.Service.Resolve<DataTraceMqController>().SendDataTraceWorkFlowQueueByEntityType(mainData.FlowInstanceId.Value, typeof(DataTraceLabelRetention).FullName, mainData.Id);
        }
    }
}
