/*
 * Handles a flow card model push message by finding the running trace main data for the message's
 * work order and passing both to SynDataTraceProdFlowCardModel. Both checks must pass before the
 * controller is called, so an invalid message never reaches it.
 */
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.DataTrace.Base;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.EventMessages.DataTrace.PushMsg.ProdFlowCards;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.TaskManagement.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.PQC;
using CYVIVO.Resources;
using CYVIVO.Services;

namespace CYVIVO.DataTrace.Business.ProductFlowCards
{
    public class DataTraceProdFlowCardModelSyncHandler : DataSyncPushHandler<ProdFlowCardModelMsg>
    {
        public override void ExecuteSync(ProdFlowCardModelMsg msg)
        {
            var workOrderId = msg.WorkOrderId;
            // The lookup is keyed only by work order id; the error below also names
            // AppRuntime.InvOrg.
            TraceMainData traceMainData = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>().GetRunningTraceMainDataByWorkOrder(workOrderId);
            // No running trace for the work order means there is nothing to attach to, so the
            // handler throws a ValidationException.
            if (traceMainData == null)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("追溯主数据不存在。工单ID：{0}。库存组织：{1}.".L10nFormat(workOrderId, AppRuntime.InvOrg));
            }
            // A trace without FlowInstanceId is rejected with a separate message.
            if (!traceMainData.FlowInstanceId.HasValue)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("追溯流程进度不存在".L10N());
            }

            // Unlike DataTraceProdFlowCardSyncHandler, no work-flow queue message is sent after
            // syncing.
            AppRuntime.Service.Resolve<DataTraceProdFlowCardController>().SynDataTraceProdFlowCardModel(msg, traceMainData);
        }

    }
}
