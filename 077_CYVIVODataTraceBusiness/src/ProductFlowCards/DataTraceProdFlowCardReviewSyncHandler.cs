/*
 * Applies a flow card review push message to the running trace main data of its work order, after
 * the same existence and FlowInstanceId checks as the sibling handlers, by calling
 * ReviewDataTrace.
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
    public class DataTraceProdFlowCardReviewSyncHandler : DataSyncPushHandler<ProdFlowCardReviewMsg>
    {
        public override void ExecuteSync(ProdFlowCardReviewMsg msg)
        {
            var workOrderId = msg.WorkOrderId;
            // Resolves the running trace for this work order; a null result stops processing
            // below.
            TraceMainData traceMainData = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>().GetRunningTraceMainDataByWorkOrder(workOrderId);
            if (traceMainData == null)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("追溯主数据不存在。工单ID：{0}。库存组织：{1}.".L10nFormat(workOrderId, AppRuntime.InvOrg));
            }
            // ReviewDataTrace is called only when the trace has a FlowInstanceId.
            if (!traceMainData.FlowInstanceId.HasValue)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("追溯流程进度不存在".L10N());
            }

            // Both checks have passed, and no queue message follows the review.
            AppRuntime.Service.Resolve<DataTraceProdFlowCardController>().ReviewDataTrace(msg, traceMainData);
        }
    }
}
