using System;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 工单检验单合格率对比分析信息
    /// </summary>
    [Serializable]
    public class InspBillCompareInfo
    {
        /// <summary>
        /// 上期比率
        /// </summary>
        public double LastRate { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime Date { get; set; }
        /// <summary>
        /// 比率
        /// </summary>
        public double Rate { get; set; }
    }
}
