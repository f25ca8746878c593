/*
 * Handles a pushed ProductInWarehouseMsg by finding the running trace main data for the message's
 * work order and throwing a ValidationException if none exists or if it lacks a flow instance id.
 * It then saves the storage-in barcodes through DataTraceProductStorageInController. Last, it
 * queues a workflow message for that flow instance, carrying the DataTraceProductStorageInBarcode
 * type name and the main data id.
 */
namespace CYVIVO.DataTrace.Business.ProductStorageIn
{
    using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
    using CYVIVO.DataTrace.TraceMainDatas;
    using CYVIVO.DataSync.DataSyncPush;
    using CYVIVO.Domain.Validation;
    using CYVIVO.EventMessages.DataTrace.PushMsg.ProductInWarehouse;
    using CYVIVO.Services;
    using CYVIVO.DataTrace.Activities.MessageQueue;
    using Elsa.Services.Models;

    /// <summary>
    /// 成品入库申请单同步
    /// </summary>
    public class DataTraceProductStorageInBarcodePushSyncHandler : DataSyncPushHandler<ProductInWarehouseMsg>
    {
        /// <summary>
        /// 执行同步业务
        /// </summary>
        /// <param name="msg"></param>
        public override void ExecuteSync(ProductInWarehouseMsg msg)
        {
            var workOrderId = msg.WorkOrderId;

            //查询流程实体
            TraceMainData traceMainData = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>().GetRunningTraceMainDataByWorkOrder(workOrderId);
            if (traceMainData == null)
            {
                throw new ValidationException("追溯主数据不存在。工单ID：{0}".L10nFormat(workOrderId));
            }

            // This is checked before saving because the final send reads FlowInstanceId.Value;
            // when it fails, nothing is stored or sent for this message.
            if (!traceMainData.FlowInstanceId.HasValue)
            {
                throw new ValidationException("追溯流程进度不存在".L10N());
            }
            //保存成品入库表
            AppRuntime.Service.Resolve<DataTraceProductStorageInController>().SyncDataTraceProductStorage(msg, traceMainData);

            //发送节点消息
            AppRuntime.Service.Resolve<DataTraceMqController>().SendDataTraceWorkFlowQueueByEntityType(traceMainData.FlowInstanceId.Value, typeof(DataTraceProductStorageInBarcode).FullName, traceMainData.Id);
        }
    }
}
