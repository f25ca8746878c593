/*
 * Wakes the waiting trace activities of one workflow instance. It loads the flow instance and
 * collects its open tasks whose activity type maps to an entity type name. It then keeps one task
 * per activity and asks the workflow engine to trigger each of them. Passing no entity type wakes
 * all such activities.
 */
using System.Linq;
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.DataTrace.DataSyncPush.Core;
using CYVIVO.Domain;
using CYVIVO.WorkFlow.Base.Common.Interfaces;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.WorkFlow.Interfaces;

namespace CYVIVO.DataTrace.Activities
{
    /// <summary>
    /// 追溯流程控制器
    /// </summary>
    public class DataTraceWorkFlowController : DomainController
    {
        /// <summary>
        /// 唤醒流程实例中所有等待中的追溯节点（数据未同步完成的节点会继续等待）
        /// </summary>
        /// <param name="flowInstanceId">流程实例Id</param>
        public virtual void TriggerAllDataTraceBlockActivity(double flowInstanceId)
        {
            this.TriggerDataTraceBlockActivity(flowInstanceId, null);
        }

        /// <summary>
        /// 唤醒流程实例中等待中的追溯节点；entityType 不为空时只唤醒该实体类型的节点
        /// </summary>
        /// <param name="flowInstanceId">流程实例Id</param>
        /// <param name="entityType">单据实体类型全名</param>
        public virtual void TriggerDataTraceBlockActivity(double flowInstanceId, string entityType)
        {
            var flowInstance = RF.GetById<FlowInstance>(flowInstanceId);
            // Also stops when the instance has no WorkflowInstanceId, because every trigger call
            // needs that id; a log entry is the only trace of the miss.
            if (flowInstance == null || string.IsNullOrEmpty(flowInstance.WorkflowInstanceId))
            {
                AppRuntime.Logger.Error($"流程实例{flowInstanceId}不存在。");
                return;
            }

            var tasks = Query<FlowTask>()
                .Where(p => p.FlowInstanceId == flowInstanceId)
                .Where(p => p.WorkFlowHandleStatus == WorkFlowHandleStatus.Todo || p.WorkFlowHandleStatus == WorkFlowHandleStatus.Doing)
                .ToList()
                .Where(p =>
                {
                    var activityEntityType = DataTracePushActivity.GetEntityTypeName(p.ActivityType);
                    // Tasks whose activity type gives a null name are dropped. An empty entityType
                    // accepts every remaining type; otherwise the names must match exactly.
                    return activityEntityType != null && (string.IsNullOrEmpty(entityType) || activityEntityType == entityType);
                })
                .GroupBy(p => p.ActivityId)
                .Select(g => g.First())
                .ToList();

            var workflow = AppRuntime.Service.Resolve<CyvivoWorkflowController>() as ICyvivoWorkflow;
            foreach (var task in tasks)
            {
                // Passes the instance id and activity id both as arguments and inside
                // TriggerModel, along with the task id.
                workflow.TriggerWorkflowAsync(flowInstance.WorkflowInstanceId, task.ActivityId, new TriggerModel
                {
                    ActivityId = task.ActivityId,
                    WorkflowInstanceId = flowInstance.WorkflowInstanceId,
                    FlowTaskId = task.Id,
                });
            }
        }
    }
}
