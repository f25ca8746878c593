/*
 * Handles pushed stability-test records by grouping them per work order and registering each group
 * against that order's running trace main record. It then queues a workflow message for the
 * ageing-record step. Each group runs in its own try block, so a failing work order is logged and
 * skipped while the others continue.
 */
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.DataTrace.PushMsg.AgeingRecord;
using CYVIVO.Logging;
using CYVIVO.Services;
using System;
using System.Linq;

namespace CYVIVO.DataTrace.Business.DataTraceAgeingRecords
{
    public class DataTraceAgeingRecordSyncHandler : DataSyncPushHandler<AgeingRecordMsg>
    {
        public override void ExecuteSync(AgeingRecordMsg msg)
        {
            // Records for work orders 5, 5 and 7 give two passes: one with two records and one
            // with one.
            var gewgrouped = msg.Msg
                .GroupBy(p => p.WorkOrderId)
                .ToDictionary(g => g.Key, s => s.ToList());

            foreach (var item in gewgrouped)
            {
                try
                {
                    var woid = item.Key;

                    var mainData = ServiceResolver.Resolve<WorkOrderDataTraceWorkFlowController>().GetRunningTraceMainDataByWorkOrder(woid);
                    if (mainData == null) throw new ValidationException("追溯主数据不存在。工单ID：{0}".L10nFormat(woid));
                    // Both checks run before any data is written, since the queue message needs
                    // the flow instance id.
                    if (!mainData.FlowInstanceId.HasValue) throw new ValidationException("追溯流程进度不存在。工单ID：{0}".L10nFormat(woid));

                    #region 稳定性测试记录

                    // 业务数据登记
                    ServiceResolver.Resolve<DataTraceAgeingRecordController>().SynDataTrace(item.Key, item.Value, mainData);

                    AppRuntime.Logger.Info("稳定性测试记录，工单Id{0}，开始流程节点流转".L10nFormat(woid));

                    // 发送消息队列
                    ServiceResolver.Resolve<DataTraceMqController>().SendDataTraceWorkFlowQueueByEntityType(mainData.FlowInstanceId.Value, typeof(DataTraceAgeingRecord).FullName, mainData.Id);

                    #endregion
                }
                catch (Exception ex)
                {
                    LogManager.Logger.Error("稳定性测试记录同步失败。" + ex.GetExceptionMessage(), ex);
                }
            }
        }
    }
}
