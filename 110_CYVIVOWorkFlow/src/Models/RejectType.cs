using CYVIVO.ObjectModel;

namespace CYVIVO.WorkFlow.Models
{
    /// <summary>
    /// 驳回的类型
    /// </summary>
    public enum RejectType
    {
        /// <summary>
        /// 流程定义
        /// </summary>
        [Label("流程定义")]
        WorkflowDefinition = 0,
        /// <summary>
        /// 自定义
        /// </summary>
        [Label("自定义")]
        Custom = 1,
    }

    /// <summary>
    /// 驳回生成任务类型
    /// </summary>
    public enum RejectGenerateTaskType
    {
        [Label("根据FlowTaskId生成")]
        FromFlowTaskId = 0,
        [Label("根据节点定义生成")]
        FromActivityDefinition = 1
    }
}
