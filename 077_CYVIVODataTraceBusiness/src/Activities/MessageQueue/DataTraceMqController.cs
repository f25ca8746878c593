/*
 * Wakes the trace nodes of one workflow instance. It logs the trace main data id, the flow
 * instance and the entity type, then passes the instance and entity type to
 * DataTraceWorkFlowController.TriggerDataTraceBlockActivity.
 */
using CYVIVO.Domain;

namespace CYVIVO.DataTrace.Activities.MessageQueue
{
    /// <summary>
    /// 追溯流程消息：数据同步后唤醒流程中等待该单据的追溯节点
    /// </summary>
    public class DataTraceMqController : DomainController
    {
        /// <summary>
        /// 唤醒流程实例中实体类型为 entityType 的待处理追溯节点
        /// </summary>
        /// <param name="flowInstanceId">流程实例Id</param>
        /// <param name="entityType">单据实体类型全名</param>
        /// <param name="traceMainDataId">追溯主数据Id</param>
        public virtual void SendDataTraceWorkFlowQueueByEntityType(double flowInstanceId, string entityType, double traceMainDataId)
        {
            AppRuntime.Logger.Info($"追溯主数据{traceMainDataId}：唤醒流程{flowInstanceId}中的{entityType}节点。");
            // traceMainDataId appears only in the log line; the trigger picks nodes by flow
            // instance and entity type alone.
            AppRuntime.Service.Resolve<DataTraceWorkFlowController>().TriggerDataTraceBlockActivity(flowInstanceId, entityType);
        }
    }
}
