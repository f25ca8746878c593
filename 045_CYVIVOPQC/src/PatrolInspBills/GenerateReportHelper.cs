using System;


namespace CYVIVO.PQC.PatrolInspBills
{
    /// <summary>
    /// 生成报表帮助类
    /// </summary>
    [Serializable]
    public class GenerateReportHelper
    {
        /// <summary>
        /// 巡检单ID
        /// </summary>
        public double BillId { get; set; }

        /// <summary>
        /// 检验项目ID
        /// </summary>
        public double StandardInspectItemId { get; set; }

        /// <summary>
        /// 检验结果
        /// </summary>
        public decimal? Value { get; set; }
    }
}
