/*
 * Receives a finished-product inspection message, finds the running trace master data for the
 * message's work order, and checks that it exists and has a flow instance before doing anything
 * else. Only then does it save the message through DataTraceFinInspBillController and queue a
 * workflow notification keyed by that flow instance, the bill's type name and the master data id,
 * so the workflow is told only after the save.
 */
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.DataTrace.PushMsg.FinInspBill;
using CYVIVO.Services;
using StringExtension = System.StringExtension;
namespace CYVIVO.DataTrace.Business.DataTraceFinInspBills
{
    /// <summary>
    /// 接受并保存追溯-成品检验数据。
    /// </summary>
    public class DataTraceFinInspBillSyncHandler : DataSyncPushHandler<FinInspBillMsg>
    {
       public override void ExecuteSync(FinInspBillMsg msg)
       {
            var workOrderId = msg.WorkOrderId;

            // Only the running trace master data for the work order is looked up, so a work order
            // without one is rejected below.
            var traceMainData = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>().GetRunningTraceMainDataByWorkOrder(workOrderId);

            // Fails with a validation error that names the work order id, before anything is
            // saved.
            if (traceMainData == null)
            {
                throw new ValidationException(StringExtension.L10nFormat("追溯主数据不存在。工单ID：{0}", workOrderId));
            }

            // The flow instance id is needed for the queue message, so its absence is checked
            // before saving rather than after, which avoids a saved record with no workflow
            // message.
            if (!traceMainData.FlowInstanceId.HasValue)
            {
                throw new ValidationException(StringExtension.L10nFormat("追溯流程进度不存在。工单ID：{0}", workOrderId));
            }
            // Saves first, then sends the workflow queue message with FlowInstanceId.Value, which
            // the check above guarantees has a value; if saving throws, no message is sent.
            AppRuntime.Service.Resolve<DataTraceFinInspBillController>().SynDataTrace(msg, traceMainData);
        
        // 向业务工作流发送数据
            AppRuntime.Service.Resolve<DataTraceMqController>().SendDataTraceWorkFlowQueueByEntityType(traceMainData.FlowInstanceId.Value, typeof(DataTraceFinInspBill).FullName, traceMainData.Id);
        
       }
   }
}
