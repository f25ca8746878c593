/*
 * Supplies the u chart's values: defects per unit as the point, Rate as the center, and 3√(ū/n) as
 * the half-width, with VaryingLimits set to true.
 */
using System;
using System.Collections.Generic;
using CYVIVO.ControlChart.ChartDatas.SpcLineCharts;
using CYVIVO.ControlChart.SpcUtils;

namespace CYVIVO.ControlChart.ChartDatas.SpcUCharts
{
    /// <summary>
    /// 单位缺陷数图：u = 缺陷数/样本数，中心线 ū，控制限 ū ± 3√(ū/n)（每点按自己的样本数）
    /// </summary>
    [Serializable]
    public class UCharts : SpcNgCharts
    {
        protected override bool VaryingLimits => true;

        protected override double PointValue(NgSample sample) => sample.SampleQty <= 0 ? 0 : (double)sample.NgQty / sample.SampleQty;

        protected override double Center(IList<NgSample> samples, double sampleQty) => Rate(samples);

        /// <summary>
        /// Max(0, center) keeps the square root real; ū 0.04 and n 25 give 3·√0.0016 = 0.12.
        /// </summary>
        protected override double Width(double center, double sampleQty) => sampleQty <= 0 ? 0 : 3 * Math.Sqrt(Math.Max(0, center) / sampleQty);
    }
}
