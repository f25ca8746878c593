/*
 * Handles pushed inspection messages. It finds the running trace main data of the message's work
 * order, stores the inspection through DataTraceInspectionController, then queues a workflow
 * message for that trace's flow instance.
 */
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.EventMessages.DataTrace.PushMsg.Inspection;
using CYVIVO.Services;
using CYVIVO.Data.Transaction;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.DataTrace.TraceMainDatas;

namespace CYVIVO.DataTrace.Business.DataTraceInspections
{
    //检测记录表
    public class DataTraceInspectionSyncHandler : DataSyncPushHandler<InspectionMsg>
    {
        public override void ExecuteSync(InspectionMsg msg)
        {
            double woId = msg.WorkOrderId;
            //1、查找当前工单当前追溯主数据

            //2、写入追溯主数据和追溯明细数据
            TraceMainData traceMainData = Resolver.Resolve<WorkOrderDataTraceWorkFlowController>().GetRunningTraceMainDataByWorkOrder(woId);
            // A missing main data or flow instance stops the message with a ValidationException
            // before anything is written.
            if (traceMainData == null)
                throw new CYVIVO.Domain.Validation.ValidationException("追溯主数据不存在。工单ID：{0}".L10nFormat(woId));
            if(traceMainData.FlowInstanceId == null)
                throw new CYVIVO.Domain.Validation.ValidationException("追溯流程进度不存在。工单ID：{0}".L10nFormat(woId));



            // The queue message below is sent only after SynDataTrace returns without throwing.
            Resolver.Resolve<DataTraceInspectionController>().SynDataTrace(msg, traceMainData);
            //3、发消息，判断可以出站
            Resolver.Resolve<DataTraceMqController>().SendDataTraceWorkFlowQueueByEntityType(traceMainData.FlowInstanceId.Value, typeof(DataTraceInspection).FullName, traceMainData.Id);
        }
    }
}
