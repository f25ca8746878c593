using System;
using CYVIVO.Core.Inspections;

namespace CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit
{
    /// <summary>
    /// 不合格审核给出处理意见事件（各检验单据据此保存处理意见）
    /// </summary>
    [Serializable]
    public class ProcessingOpinionDoneEvent
    {
        /// <summary>
        /// 审核状态
        /// </summary>
        public AuditStatus AuditStatus { get; set; }

        /// <summary>
        /// 检验单据Id
        /// </summary>
        public double BillId { get; set; }

        /// <summary>
        /// 检验类型（指明单据种类）
        /// </summary>
        public InspectionType InspectionType { get; set; }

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
