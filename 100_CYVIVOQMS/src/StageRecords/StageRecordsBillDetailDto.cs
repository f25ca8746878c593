using System;
using CYVIVO.QMS.SamplingPlans;
using CYVIVO.Common;

namespace CYVIVO.QMS.StageRecords
{
    /// <summary>
    /// One inspection item line of a bill, with its sampling and transfer-rule settings.
    /// </summary>
    [Serializable]
    public class StageRecordsBillDetailDto
    {
        /// <summary>
        /// 转移规则Id
        /// </summary>
        public double? TransferRuleId { get; set; }

        /// <summary>
        /// 检验单
        /// </summary>
        public StageRecordsBillDto Bill { get; set; }

        /// <summary>
        /// 抽样方案id
        /// </summary>
        public double? SamplingStepId { get; set; }

        /// <summary>
        /// 转移规则明细
        /// </summary>
        public TransferRuleDetail TransferRuleDtl { get; set; }

        /// <summary>
        /// 检验项目Id
        /// </summary>
        public double StandardInspectItemId { get; set; }

        /// <summary>
        /// 严格度
        /// </summary>
        public InspStringency? Stringency { get; set; }

        /// <summary>
        /// 检验项目名称
        /// </summary>
        public string InspectItemName { get; set; }

        /// <summary>
        /// AQL
        /// </summary>
        public decimal? Aql { get; set; }

        /// <summary>
        /// Re
        /// </summary>
        public decimal? Re { get; set; }

        /// <summary>
        /// Ac
        /// </summary>
        public decimal? Ac { get; set; }

        /// <summary>
        /// AC1
        /// </summary>
        public decimal? AC1 { get; set; }

        /// <summary>
        /// 明细Id
        /// </summary>

        public double Id { get; set; }

        /// <summary>
        /// 不合格数合计
        /// </summary>
        public decimal? DefectQty { get; set; }

        /// <summary>
        /// 结论
        /// </summary>
        public InspectionResult? InspectionResult { get; set; }
    }
}
