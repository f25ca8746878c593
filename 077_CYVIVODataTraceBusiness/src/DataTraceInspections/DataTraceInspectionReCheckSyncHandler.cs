/*
 * Receives pushed recheck messages and hands each one to
 * DataTraceInspectionController.SyncReCheckDataTrace, which stamps the operator and date.
 */
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.EventMessages.DataTrace.PushMsg.Inspection;
using CYVIVO.Services;
using CYVIVO.Util;

namespace CYVIVO.DataTrace.Business.DataTraceInspections
{
    public class DataTraceInspectionReCheckSyncHandler : DataSyncPushHandler<InspectionReCheckMsg>
    {
        public override void ExecuteSync(InspectionReCheckMsg msg)
        {
            Resolver.Resolve<DataTraceInspectionController>().SyncReCheckDataTrace(msg);
        }
    }
}
