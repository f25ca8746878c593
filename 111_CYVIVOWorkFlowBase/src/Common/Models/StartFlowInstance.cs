using CYVIVO.Common.WorkFlow.Models;
using System;

namespace CYVIVO.WorkFlow.Base.Common.Models
{
    /// <summary>
    /// 工作流触发实体
    /// </summary>
    [Serializable]
    public class StartFlowInstance
    {
        /// <summary>
        /// 工作流实例Id
        /// </summary>
        public double FlowInstanceId { get; set; }

        /// <summary>
        /// 实例Id
        /// </summary>
        public string InstanceGuid { get; set; }

        /// <summary>
        /// 工作流任务Id
        /// </summary>
        public string ActivityId { get; set; }

    }
}
