/*
 * Handles a finished-goods receipt push. It finds the running trace for the message's work order
 * and rejects the message when there is none or when that trace has no flow instance. It then
 * writes the trace records and queues a workflow message for the receipt entity type.
 */
using CYVIVO.DataSync;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.DataTrace.PushMsg.FinAsn;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.DataTrace.Business.DataTraceFinAsns
{
    /// <summary>
    /// 成品入库单推送处理
    /// </summary>
    public class DataTraceFinAsnSyncHandler : DataSyncPushHandler<FinAsnMsg>
    {


        public override void ExecuteSync(FinAsnMsg msg)
        {
            //工单id
            double workOrderId = msg.WorkOrderId;

            //追溯主数据
            var mainData = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>().GetRunningTraceMainDataByWorkOrder(workOrderId);
            // Both checks throw before any write, so a rejected message leaves no trace records.
            if (mainData == null)
            {
                throw new ValidationException("追溯主数据不存在。工单ID：{0}".L10nFormat(workOrderId));
            }
            if (!mainData.FlowInstanceId.HasValue)
            {
                throw new ValidationException("追溯流程进度不存在".L10N());
            }
            // SynDataTrace can return without writing when the receipt is not a product storage
            // order. The workflow message below is still sent in that case.
            AppRuntime.Service.Resolve<DataTraceFinAsnController>().SynDataTrace(msg, mainData);

            //流程服务 放在入口服务执行业务
            AppRuntime.Service.Resolve<DataTraceMqController>().SendDataTraceWorkFlowQueueByEntityType(mainData.FlowInstanceId.Value, typeof(DataTraceFinAsn).FullName, mainData.Id);
        }
    }
}
