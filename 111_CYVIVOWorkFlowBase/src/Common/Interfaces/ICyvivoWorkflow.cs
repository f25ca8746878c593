using System.Collections.Generic;
using CYVIVO.WorkFlow.Base.Common.Models;

namespace CYVIVO.WorkFlow.Base.Common.Interfaces
{
    /// <summary>
    /// 工作流接口
    /// </summary>
    public interface ICyvivoWorkflow
    {
        /// <summary>
        /// 找工作流
        /// </summary>
        /// <param name="workFlowDefId">工作流定义Id</param>
        /// <param name="starterId">发起人</param>
        /// <param name="remark">发起备注</param>
        /// <param name="source">来源</param>
        /// <param name="sourceType">来源类型</param>
        /// <param name="sourceId">来源Id</param>
        StartFlowInstance FindStartableWorkflowAsync(string workFlowDefId, double? starterId, double flowDefId, string remark, string source, string sourceType = null, string sourceId = null, bool canCancel = true, List<AttachmentInfoModel> attachments = null);

        /// <summary>
        /// 触发工作流
        /// </summary>
        /// <param name="instanceId">工作流实例Id</param>
        /// <param name="activityId">工作流节点Id</param>
        /// <param name="input">触发输入数据</param>
        void TriggerWorkflowAsync(string instanceId, string activityId,object input);

        /// <summary>
        /// 取消工作流
        /// </summary>
        /// <param name="flowInstanceId">流程实例ID</param>
        /// <param name="reason">终止理由</param>
        void CancelWorkflow(double flowInstanceId, string reason);
    }
}
