/*
 * Builds a median–range chart. Each subgroup's median is the upper point and its range is the
 * lower point. Sigma and both sets of limits come from the mean of the ranges and from
 * coefficients chosen by subgroup size n around the upper center that is passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.ControlChart.ChartDatas.SpcLineCharts;
using CYVIVO.ControlChart.SpcUtils;

namespace CYVIVO.ControlChart.ChartDatas.SpcMRCharts
{
    /// <summary>
    /// 中位数-极差图：上图为组中位数，下图为组极差；中位数图控制限 M̄ ± Ã2·R̄
    /// </summary>
    [Serializable]
    public class MRCharts : SpcSampleGroupCharts
    {
        protected override double UpValue(SampleGroup group)
        {
            // Sorting works on a new array, so group.Datas keeps its original order.
            var sorted = group.Datas.OrderBy(v => v).ToArray();
            int m = sorted.Length / 2;
            // An odd count takes the middle element and an even count averages the two middle
            // ones: {1,3,5} gives m = 1 and 3, while {1,2,3,4} gives m = 2 and (2 + 3) / 2 = 2.5.
            return sorted.Length % 2 == 1 ? sorted[m] : (sorted[m - 1] + sorted[m]) / 2;
        }

        protected override double? DownValue(SampleGroup group, SampleGroup previous) => group.R;

        protected override double FormulaSigma(IList<double?> downValues, int n)
        {
            // Worked example: a mean range of 4 with d2 = 2 gives sigma 2.
            return AverageOf(downValues) / Const(c => c.D2, SpcConstants.D2, n);
        }

        protected override void FormulaLines(double upCenter, IList<double?> downValues, int n, out ControlLine up, out ControlLine down)
        {
            var rBar = AverageOf(downValues);
            // MeA2 is the median-chart coefficient, a separate table from the A2 used by the
            // mean–range chart.
            var a2 = Const(c => c.MeA2, SpcConstants.MeA2, n);
            // Median limits are symmetric about the supplied center; center 10, MeA2 0.5 and R̄ 2
            // give 9 to 11.
            up = new ControlLine { Cl = upCenter, Ucl = upCenter + a2 * rBar, Lcl = upCenter - a2 * rBar };
            // The range chart centers on R̄ and scales it by D3 for the lower limit and D4 for the
            // upper limit.
            down = new ControlLine { Cl = rBar, Ucl = Const(c => c.D4, SpcConstants.D4, n) * rBar, Lcl = Const(c => c.D3, SpcConstants.D3, n) * rBar };
        }
    }
}
