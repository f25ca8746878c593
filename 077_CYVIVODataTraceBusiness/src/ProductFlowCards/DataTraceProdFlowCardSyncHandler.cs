/*
 * Syncs a production flow card push message into the running trace main data of its work order,
 * then queues work-flow processing for that trace. The two validation checks run first, and the
 * queue message is sent only if SynDataTrace returns without throwing.
 */
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.EventMessages.DataTrace.PushMsg.ProdFlowCards;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Services;

namespace CYVIVO.DataTrace.Business.ProductFlowCards
{
    public class DataTraceProdFlowCardSyncHandler : DataSyncPushHandler<ProdFlowCardMsg>
    {
        public override void ExecuteSync(ProdFlowCardMsg msg)
        {
            var workOrderId = msg.WorkOrderId;
            TraceMainData traceMainData = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>().GetRunningTraceMainDataByWorkOrder(workOrderId);
            if (traceMainData == null)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("追溯主数据不存在。工单ID：{0}。库存组织：{1}.".L10nFormat(workOrderId, AppRuntime.InvOrg));
            }
            if (!traceMainData.FlowInstanceId.HasValue)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("追溯流程进度不存在".L10N());
            }

            // Persists the card data against the validated trace before anything is queued.
            AppRuntime.Service.Resolve<DataTraceProdFlowCardController>().SynDataTrace(msg, traceMainData);

            // FlowInstanceId.Value is safe to read because of the HasValue check above; the entity
            // type is identified by the full name of DataTraceProdFlowCard, together with the
            // trace id.
            AppRuntime.Service.Resolve<DataTraceMqController>().SendDataTraceWorkFlowQueueByEntityType(traceMainData.FlowInstanceId.Value, typeof(DataTraceProdFlowCard).FullName, traceMainData.Id);
        }
    }
}
