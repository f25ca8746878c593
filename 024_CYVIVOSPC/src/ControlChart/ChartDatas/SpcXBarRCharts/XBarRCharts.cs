/*
 * Builds a mean–range chart. Each subgroup's mean is the upper point and its range is the lower
 * point. Sigma is the mean range over d2, and the limits are that mean range times A2, D3 and D4
 * for subgroup size n.
 */
using System;
using System.Collections.Generic;
using CYVIVO.ControlChart.ChartDatas.SpcLineCharts;
using CYVIVO.ControlChart.SpcUtils;

namespace CYVIVO.ControlChart.ChartDatas.SpcXBarRCharts
{
    /// <summary>
    /// 均值-极差图：上图为组均值，下图为组极差；σ = R̄/d2，均值图控制限 X̿ ± A2·R̄，极差图 D3·R̄ ~ D4·R̄
    /// </summary>
    [Serializable]
    public class XBarRCharts : SpcSampleGroupCharts
    {
        protected override double UpValue(SampleGroup group) => group.Avg;

        protected override double? DownValue(SampleGroup group, SampleGroup previous) => group.R;

        protected override double FormulaSigma(IList<double?> downValues, int n)
        {
            return AverageOf(downValues) / Const(c => c.D2, SpcConstants.D2, n);
        }

        protected override void FormulaLines(double upCenter, IList<double?> downValues, int n, out ControlLine up, out ControlLine down)
        {
            var rBar = AverageOf(downValues);
            var a2 = Const(c => c.A2, SpcConstants.A2, n);
            // Mean limits sit A2·R̄ either side of the supplied center; center 50, A2 0.5 and R̄ 4
            // give 48 to 52.
            up = new ControlLine { Cl = upCenter, Ucl = upCenter + a2 * rBar, Lcl = upCenter - a2 * rBar };
            // Lower limit is D3·R̄, so a D3 of 0 puts the lower range limit at 0.
            down = new ControlLine { Cl = rBar, Ucl = Const(c => c.D4, SpcConstants.D4, n) * rBar, Lcl = Const(c => c.D3, SpcConstants.D3, n) * rBar };
        }
    }
}
