using System;
using CYVIVO.Core.Inspections;

namespace CYVIVO.EventMessages.WorkFlows.QMS.UnqualifiedAudit
{
    /// <summary>
    /// 发起不合格审核工作流的参数
    /// </summary>
    [Serializable]
    public class ExecuteWorkflowModel
    {
        /// <summary>
        /// 检验单据Id
        /// </summary>
        public double BillId { get; set; }

        /// <summary>
        /// 检验单号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 检验类型
        /// </summary>
        public InspectionType InspectionType { get; set; }

        /// <summary>
        /// 发起人Id
        /// </summary>
        public double StarterId { get; set; }

        /// <summary>
        /// 不合格审核单Id
        /// </summary>
        public double? FailedListAuditId { get; set; }

        /// <summary>
        /// 物料的质量分类Id（按它选择工作流定义）
        /// </summary>
        public double? QualityCategoryId { get; set; }

        /// <summary>
        /// 发起人能否撤回
        /// </summary>
        public bool CanCancel { get; set; }
    }
}
