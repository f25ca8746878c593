using System;
using System.Collections.Generic;
using CYVIVO.WorkFlow.Base.FlowInstances;

namespace CYVIVO.WorkFlow.Models
{
    /// <summary>
    /// 流程待办任务
    /// </summary>
    [Serializable]
    public class FlowTaskInfo
    {
        /// <summary>
        /// 流程任务
        /// </summary>
        public FlowTask FlowTask { get; set; }

        /// <summary>
        ///工作流实例 
        /// </summary>
        public string WorkflowInstance { get; set; }

        /// <summary>
        /// 工作流活动 
        /// </summary>
        public List<WorkflowPanelInfo> WorkflowPanelInfos { get; set; }
    }

    /// <summary>
    /// 包含流程任务所有节点数据
    /// </summary>
    [Serializable]
    public class FlowTaskInfoFullActivity : FlowTaskInfo
    {
        /// <summary>
        /// 节点数据
        /// </summary>
        public Dictionary<string, object> ActivityDatas { get; set; }
    }
}
