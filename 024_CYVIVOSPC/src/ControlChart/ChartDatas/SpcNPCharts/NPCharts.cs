/*
 * Supplies the np chart's values: the raw defective count as the point, sample size times Rate as
 * the center, and three binomial standard deviations as the half-width.
 */
using System;
using System.Collections.Generic;
using CYVIVO.ControlChart.ChartDatas.SpcLineCharts;
using CYVIVO.ControlChart.SpcUtils;

namespace CYVIVO.ControlChart.ChartDatas.SpcNPCharts
{
    /// <summary>
    /// 不良数图：描点为不良数，中心线 n·p̄，控制限 n·p̄ ± 3√(n·p̄(1-p̄))
    /// </summary>
    [Serializable]
    public class NPCharts : SpcNgCharts
    {
        protected override double PointValue(NgSample sample) => sample.NgQty;

        protected override double Center(IList<NgSample> samples, double sampleQty) => sampleQty * Rate(samples);

        protected override double Width(double center, double sampleQty)
        {
            // A non-positive sample size gives zero width instead of dividing by zero.
            if (sampleQty <= 0) return 0;
            var p = center / sampleQty;
            // Worked example: n = 100 and center 5 give p = 0.05 and width 3·√(5·0.95) ≈ 6.54.
            return 3 * Math.Sqrt(center * (1 - p));
        }
    }
}
