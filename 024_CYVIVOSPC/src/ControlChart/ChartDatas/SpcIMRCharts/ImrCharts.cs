/*
 * Implements the individuals and moving-range chart on top of the sample-group base. Each group's
 * mean is one point. The moving range between consecutive group means feeds both the sigma
 * estimate and the down chart.
 */
using System;
using System.Collections.Generic;
using CYVIVO.ControlChart.ChartDatas.SpcLineCharts;
using CYVIVO.ControlChart.SpcUtils;

namespace CYVIVO.ControlChart.ChartDatas.SpcIMRCharts
{
    /// <summary>
    /// 单值-移动极差图：上图为单值（组内多个值时取均值），下图为相邻两点的移动极差；
    /// σ = MR̄/d2(2)，单值图控制限 X̄ ± 3σ，移动极差图 0 ~ D4(2)·MR̄
    /// </summary>
    [Serializable]
    public class ImrCharts : SpcSampleGroupCharts
    {
        protected override double UpValue(SampleGroup group) => group.Avg;

        protected override double? DownValue(SampleGroup group, SampleGroup previous)
        {
            // The first group has no predecessor, so it gets no moving range. `AverageOf` skips
            // that null, so the mean moving range uses one value fewer than there are points.
            if (previous == null) return null;
            return Math.Abs(group.Avg - previous.Avg);
        }

        /// <summary>
        /// Each point stands for a single value, so when sigma is estimated another way the base
        /// computes the up-chart width as 3σ/√1.
        /// </summary>
        protected override int UpChartGroupSize(int n) => 1;

        protected override double FormulaSigma(IList<double?> downValues, int n)
        {
            return AverageOf(downValues) / Const(c => c.D2, SpcConstants.D2, 2);
        }

        protected override void FormulaLines(double upCenter, IList<double?> downValues, int n, out ControlLine up, out ControlLine down)
        {
            var mrBar = AverageOf(downValues);
            // This is 3σ with σ = MR̄/d2(2). For example, an MR̄ of 0.6 gives a width of 1.8/d2(2)
            // on each side of the center line.
            var width = 3 * mrBar / Const(c => c.D2, SpcConstants.D2, 2);
            up = new ControlLine { Cl = upCenter, Ucl = upCenter + width, Lcl = upCenter - width };
            down = new ControlLine { Cl = mrBar, Ucl = Const(c => c.D4, SpcConstants.D4, 2) * mrBar, Lcl = Const(c => c.D3, SpcConstants.D3, 2) * mrBar };
        }
    }
}
