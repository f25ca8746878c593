/*
 * Handles a pushed package retention message. It finds the running trace main data for the
 * message's work order, saves the bill through the package retention controller, and then queues
 * the trace workflow for that flow instance and entity type.
 */
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.DataTrace.PushMsg.PackageRetention;
using CYVIVO.Resources;
using CYVIVO.Services;

namespace CYVIVO.DataTrace.Business.DataTracePackageRetentions
{
  public class DataTracePackageRetentionSyncHandler : DataSyncPushHandler<PackageRetentionMsg>
  {
    public override void ExecuteSync(PackageRetentionMsg msg)
    {
            var workOrderId = msg.WorkOrderId;
      var dataTraceMainData = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>()
        .GetRunningTraceMainDataByWorkOrder(workOrderId);
      // Missing running main data, or main data without a flow instance id, aborts with a
      // validation error before anything is saved.
      if (dataTraceMainData == null)
        throw new ValidationException("追溯主数据不存在。工单ID：{0}".L10nFormat(workOrderId));
      if (!dataTraceMainData.FlowInstanceId.HasValue)
        throw new ValidationException("追溯流程进度不存在".L10N());

      AppRuntime.Service.Resolve<DataTracePackageRetentionController>().SynDataTrace(msg,dataTraceMainData);
      // Queued only after SynDataTrace returns, so the workflow is signalled after the bill has
      // been written.
      AppRuntime.Service.Resolve<DataTraceMqController>().SendDataTraceWorkFlowQueueByEntityType(
        dataTraceMainData.FlowInstanceId.Value, typeof(DataTracePackageRetention).FullName, dataTraceMainData.Id);
    }
  }
}
