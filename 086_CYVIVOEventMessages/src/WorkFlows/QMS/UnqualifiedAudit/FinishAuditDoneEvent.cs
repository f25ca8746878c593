using System;
using CYVIVO.Core.Inspections;

namespace CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit
{
    /// <summary>
    /// 不合格审核工作流结束事件（各检验单据据此完成其不合格审核）
    /// </summary>
    [Serializable]
    public class FinishAuditDoneEvent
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
    }
}
