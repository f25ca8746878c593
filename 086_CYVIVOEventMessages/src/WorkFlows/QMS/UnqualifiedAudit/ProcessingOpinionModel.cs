using System;
using CYVIVO.Common.WorkFlow.Models;

namespace CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit
{
    /// <summary>
    /// 不合格审核的处理意见（提交给等待中的工作流活动）
    /// </summary>
    [Serializable]
    public class ProcessingOpinionModel : TriggerModel
    {
        /// <summary>
        /// 处理方式
        /// </summary>
        public ProcessMode? ProcessMode { get; set; }

        /// <summary>
        /// 处理方式的补充
        /// </summary>
        public string ProcessModeExt { get; set; }

        /// <summary>
        /// 处理意见
        /// </summary>
        public string Suggestion { get; set; }
    }
}
