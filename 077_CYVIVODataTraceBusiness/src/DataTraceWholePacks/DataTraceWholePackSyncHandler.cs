/*
 * Handles a pushed whole-pack message. It finds the running trace main data for the message's work
 * order and throws a validation error when none exists or it has no flow instance. It then writes
 * the pack data and queues a workflow notification for the pack entity type.
 */
using CYVIVO.Services;
using CYVIVO.DataTrace.Business.DataTraceWorkFlows.WorkOrder;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.DataTrace.Activities.MessageQueue;
using CYVIVO.DataSync.DataSyncPush;
using CYVIVO.EventMessages.DataTrace.PushMsg.WholePack;

namespace CYVIVO.DataTrace.Business.DataTraceWholePacks
{
    public class DataTraceWholePackSyncHandler : DataSyncPushHandler<WholePackMsg>
    {
        public override void ExecuteSync(WholePackMsg msg)
        {
            //通过工单找到一个正在运行的追溯主数据
            var woId = msg.WorkOrderId;
            var mainData = AppRuntime.Service.Resolve<WorkOrderDataTraceWorkFlowController>().GetRunningTraceMainDataByWorkOrder(woId);
            if (mainData == null)
            {
                throw new ValidationException("追溯主数据不存在。工单ID：{0}".L10nFormat(woId));
            }
            if (mainData.FlowInstanceId == null)
            {
                throw new ValidationException("追溯流程进度不存在".L10N());
            }

            //先同步数据
            AppRuntime.Service.Resolve<DataTraceWholePackController>().SynDataTrace(msg, mainData);
            //再发送队列通知工作流到流程节点上
            AppRuntime.Service.Resolve<DataTraceMqController>().SendDataTraceWorkFlowQueueByEntityType(
                mainData.FlowInstanceId.Value,
                typeof(DataTraceWholePack).FullName,
                mainData.Id
            );
        }
    }
}
