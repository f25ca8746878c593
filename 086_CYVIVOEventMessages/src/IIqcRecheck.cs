using System;
using System.Collections.Generic;
using CYVIVO.Common;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// IQC复检结果回写
    /// </summary>
    public interface IIqcRecheck
    {
        /// <summary>
        /// 更新IQC复检单的检验结果
        /// </summary>
        bool UpdateIqcRecheck(List<IqcRecheckData> iqcRecheckDatas);
    }

    /// <summary>
    /// IQC复检结果
    /// </summary>
    [Serializable]
    public class IqcRecheckData
    {
        /// <summary>
        /// 复检单Id
        /// </summary>
        public double IqcRecheckId { get; set; }
        /// <summary>
        /// 复检单号
        /// </summary>
        public string IqcRecheckNo { get; set; }
        /// <summary>
        /// 检验结果
        /// </summary>
        public InspectionResult InspectionResult { get; set; }
        /// <summary>
        /// 审核人
        /// </summary>
        public double AuditById { get; set; }
        /// <summary>
        /// 审核日期
        /// </summary>
        public DateTime? AuditDate { get; set; }
        /// <summary>
        /// 合格数量
        /// </summary>
        public decimal QualifiedQty { get; set; }
        /// <summary>
        /// 不合格数量
        /// </summary>
        public decimal UnQualifiedQty { get; set; }
        /// <summary>
        /// 不合格处理方式
        /// </summary>
        public ProcessMode? QuaInspectionProcess { get; set; }
    }
}
