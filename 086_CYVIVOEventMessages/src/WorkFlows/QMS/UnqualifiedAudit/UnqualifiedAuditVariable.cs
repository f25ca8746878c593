using System;
using CYVIVO.Common.WorkFlow.Models;
using CYVIVO.Core.Inspections;

namespace CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit
{
    /// <summary>
    /// 不合格审核工作流的流程变量（发起人、流程实例与库存组织在基类中）
    /// </summary>
    [Serializable]
    public class UnqualifiedAuditVariable : VariableBase
    {
        /// <summary>
        /// 检验单据Id
        /// </summary>
        public double BillId { get; set; }

        /// <summary>
        /// 检验类型
        /// </summary>
        public InspectionType InspectionType { get; set; }

        /// <summary>
        /// 不合格审核单Id
        /// </summary>
        public double? FailedListAuditId { get; set; }
    }
}
