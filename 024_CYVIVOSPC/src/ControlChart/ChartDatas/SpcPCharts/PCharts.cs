/*
 * Supplies the p chart's values: defectives over sample size as the point (0 for a non-positive
 * size), Rate as the center, and 3√(p̄(1−p̄)/n) as the half-width.
 */
using System;
using System.Collections.Generic;
using CYVIVO.ControlChart.ChartDatas.SpcLineCharts;
using CYVIVO.ControlChart.SpcUtils;

namespace CYVIVO.ControlChart.ChartDatas.SpcPCharts
{
    /// <summary>
    /// 不良率图（各组样本数相同）：p = 不良数/样本数，控制限 p̄ ± 3√(p̄(1-p̄)/n)
    /// </summary>
    [Serializable]
    public class PCharts : SpcNgCharts
    {
        protected override double PointValue(NgSample sample) => sample.SampleQty <= 0 ? 0 : (double)sample.NgQty / sample.SampleQty;

        protected override double Center(IList<NgSample> samples, double sampleQty) => Rate(samples);

        /// <summary>
        /// Worked example: p̄ 0.1 and n 100 give 3·√0.0009 = 0.09.
        /// </summary>
        protected override double Width(double center, double sampleQty) => sampleQty <= 0 ? 0 : 3 * Math.Sqrt(center * (1 - center) / sampleQty);
    }
}
