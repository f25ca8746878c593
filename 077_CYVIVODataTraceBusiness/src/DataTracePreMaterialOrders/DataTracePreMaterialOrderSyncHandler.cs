/*
 * Handles a pushed WorkFeedSOMsg by finding the running trace main data for the message's work
 * order. It saves the material order trace data through DataTracePreMaterialOrderController. It
 * then queues the workflow instance for the DataTracePreMaterialOrder entity type.
 */
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.DataTrace.Business.DataTracePreMaterialOrders;
using Microsoft.Extensions.DependencyInjection;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.DataTrace.PushMsg.WorkFeedSO;
using CYVIVO.Services;

namespace CYVIVO.DataTrace.Business.DataTracePreMaterialOrders
{
    /// <summary> 
    /// 备料单追溯同步处理程序
    /// </summary>
    public class DataTracePreMaterialOrderSyncHandler : DataSyncPushHandler<WorkFeedSOMsg>
    {
        public override void ExecuteSync(WorkFeedSOMsg msg)
        {
            var workOrderId = msg.WorkOrderId;

            //创建领料单
            var mainData = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>().GetRunningTraceMainDataByWorkOrder(workOrderId);
            // Both checks throw before anything is saved, so a message with no running trace data
            // or no flow instance changes nothing.
            if(mainData == null)
            {
                throw new ValidationException("追溯主数据不存在。工单ID：{0}".L10nFormat(workOrderId));
            }

            // The flow instance id is required to queue the workflow step below.
            if(!mainData.FlowInstanceId.HasValue)
            {
                throw new ValidationException("追溯流程进度不存在。工单ID：{0}".L10nFormat(workOrderId));
            }

            AppRuntime.Service.Resolve<DataTracePreMaterialOrderController>().SynDataTrace(msg, mainData);
            AppRuntime.Service.Resolve<DataTraceMqController>()
                .SendDataTraceWorkFlowQueueByEntityType(mainData.FlowInstanceId.Value, typeof(DataTracePreMaterialOrder).FullName, mainData.Id);
        }

    }
}
