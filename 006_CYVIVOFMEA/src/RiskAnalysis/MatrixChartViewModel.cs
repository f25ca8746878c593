using CYVIVO.FMEA.Standards.ApStandards;
using System;

namespace CYVIVO.FMEA.RiskAnalysis
{
    /// <summary>
    /// 风险矩阵表图
    /// </summary>
    [Serializable]
  public  class MatrixChartViewModel
    {
        /// <summary>
        /// 严重度
        /// </summary>
        public int S { get; set; }
        /// <summary>
        /// 频度
        /// </summary>
        public int O { get; set; }
        /// <summary>
        /// 探测度
        /// </summary>
        public int D { get; set; }
        /// <summary>
        /// ap值
        /// </summary>
        public ApLevel AP { get; set; }
    }
}
