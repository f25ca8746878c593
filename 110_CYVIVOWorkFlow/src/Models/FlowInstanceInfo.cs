using System;
using System.Collections.Generic;
using CYVIVO.WorkFlow.Base.FlowInstances;

namespace CYVIVO.WorkFlow.Models
{
    /// <summary>
    /// 流程实例信息
    /// </summary>
    [Serializable]
    public class FlowInstanceInfo
    {
        /// <summary>
        /// 流程实例
        /// </summary>
        public FlowInstance FlowInstance { get; set; }

        /// <summary>
        ///工作流实例 
        /// </summary>
        public string WorkflowInstance { get; set; }

        /// <summary>
        /// 工作流活动 
        /// </summary>
        public List<WorkflowPanelInfo> WorkflowPanelInfos { get; set; }
    }
}
