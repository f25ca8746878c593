/*
 * Receives the stability-test finish message from data-sync push and passes it whole to
 * DataTraceAgeingRecordController.FinishDataTrace, adding no checks or error handling of its own.
 */
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.EventMessages.DataTrace.PushMsg.AgeingRecord;
using CYVIVO.Services;

namespace CYVIVO.DataTrace.Business.DataTraceAgeingRecords
{
    public class DataTraceAgeingRecordFinishSyncHandler : DataSyncPushHandler<AgeingRecordFinishMsg>
    {
        public override void ExecuteSync(AgeingRecordFinishMsg msg)
        {
            // 调用服务执行流程节点流转
            ServiceResolver.Resolve<DataTraceAgeingRecordController>().FinishDataTrace(msg);
        }
    }
}
