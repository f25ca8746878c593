/*
 * Receives a flow card finish message through the data-sync push pipeline and passes it unchanged
 * to the flow card controller's FinishDataTrace.
 */
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.EventMessages.DataTrace.PushMsg.ProdFlowCards;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MES.TaskManagement.WorkOrders;
using CYVIVO.Resources;
using CYVIVO.Services;

namespace CYVIVO.DataTrace.Business.ProductFlowCards
{
    public class DataTraceProdFlowCardFinishSyncHandler : DataSyncPushHandler<ProdFlowCardFinishMsg>
    {
        public override void ExecuteSync(ProdFlowCardFinishMsg msg)
        {
            // Unlike the sibling handlers, it does no trace main data lookup or validation before
            // delegating.
            AppRuntime.Service.Resolve<DataTraceProdFlowCardController>().FinishDataTrace(msg);
        }
    }
}
