/*
 * The contract for rejecting a step. Trigger takes explicit ids, a reason and target activity ids.
 * Reject runs inside an activity's execution context. GetRejectActivities returns a list of
 * strings for a given task.
 */
using Elsa.Services;
using Elsa.Services.Models;
using CYVIVO.WorkFlow.Models;
using System.Collections.Generic;

namespace CYVIVO.WorkFlow.Controller
{
    /// <summary>
    /// 驳回控制器
    /// </summary>
    public interface IRejectController
    {
        /// <summary>
        /// 驳回流程到待办
        /// </summary>
        void Trigger(string activityId, string workflowInstanceId, double flowTaskId, string reason, IEnumerable<string> activitieIds);

        /// <summary>
        /// 驳回  触发 驳回事件
        /// </summary>
        void Reject(ActivityExecutionContext context, RejectInput input, string activityTypeName, string activityType, Activity activity);

        List<string> GetRejectActivities(string activityId, string workflowInstanceId, double flowTaskId);
    }
}
