/*
 * Handles a pushed work-order message. It finds the running trace main data for the work order and
 * throws a validation exception if that data or its flow instance id is missing. Otherwise it
 * writes the trace work order through the controller, then sends a workflow queue message for the
 * DataTraceWorkOrder entity type on that flow instance. Both checks run before any write.
 */
using CYVIVO.ERPInterface.Common.Helper;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.DataSync;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.DataTrace.PushMsg.WorkOrder;
using CYVIVO.DataTrace.Base.Common;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.DataTrace.Business.Common;
using CYVIVO.DataTrace.TraceMainDatas;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.Services;

namespace CYVIVO.DataTrace.Business.DataTraceWorkOrders
{
    public class DataTraceWorkOrderSyncHandler : DataSyncPushHandler<WorkOrderMsg>
    {
        public override void ExecuteSync(WorkOrderMsg msg)
        {
            var woId = msg.WorkOrderId;
            var mainData = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>().GetRunningTraceMainDataByWorkOrder(woId);
            if (mainData == null)
            {
                throw new ValidationException("追溯主数据不存在。工单ID：{0}".L10nFormat(woId));
            }
            if (!mainData.FlowInstanceId.HasValue)
            {
                throw new ValidationException("追溯流程进度不存在。工单ID：{0}".L10nFormat(woId));
            }
            AppRuntime.Service.Resolve<DataTraceWorkOrderController>().SynDataTrace(msg, mainData);

            // This is sent after SynDataTrace returns, outside its transaction, and also when that
            // call returned early because the work order was not found.
            AppRuntime.Service.Resolve<DataTraceMqController>().SendDataTraceWorkFlowQueueByEntityType(mainData.FlowInstanceId.Value, typeof(DataTraceWorkOrder).FullName, mainData.Id);
        }
    }
}
