/*
 * Implements the defect-count chart. Each point is a sample's defect count, the center is the mean
 * count, and the half-width is three times the square root of the center.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.ControlChart.ChartDatas.SpcLineCharts;
using CYVIVO.ControlChart.SpcUtils;

namespace CYVIVO.ControlChart.ChartDatas.SpcCCharts
{
    /// <summary>
    /// 缺陷数图：描点为缺陷数，中心线 c̄，控制限 c̄ ± 3√c̄
    /// </summary>
    [Serializable]
    public class CCharts : SpcNgCharts
    {
        protected override double PointValue(NgSample sample) => sample.NgQty;

        protected override double Center(IList<NgSample> samples, double sampleQty) => samples.Average(s => (double)s.NgQty);

        /// <summary>
        /// `Math.Max` keeps the square root from receiving a negative center. For example, a center
        /// of 4 gives a width of 3·2 = 6.
        /// </summary>
        protected override double Width(double center, double sampleQty) => 3 * Math.Sqrt(Math.Max(0, center));
    }
}
