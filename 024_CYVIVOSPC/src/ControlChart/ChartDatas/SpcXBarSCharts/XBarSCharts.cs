/*
 * Builds a mean–standard-deviation chart. Each subgroup's mean is the upper point and its sample
 * standard deviation is the lower point. Sigma is S̄ over c4, and the limits are S̄ times A3, B3
 * and B4 for subgroup size n.
 */
using System;
using System.Collections.Generic;
using CYVIVO.ControlChart.ChartDatas.SpcLineCharts;
using CYVIVO.ControlChart.Extension;
using CYVIVO.ControlChart.SpcUtils;

namespace CYVIVO.ControlChart.ChartDatas.SpcXBarSCharts
{
    /// <summary>
    /// 均值-标准差图：上图为组均值，下图为组标准差；σ = S̄/c4，均值图控制限 X̿ ± A3·S̄，标准差图 B3·S̄ ~ B4·S̄
    /// </summary>
    [Serializable]
    public class XBarSCharts : SpcSampleGroupCharts
    {
        protected override double UpValue(SampleGroup group) => group.Avg;

        /// <summary>
        /// Divides by n − 1 and gives 0 for a group with fewer than two values.
        /// </summary>
        protected override double? DownValue(SampleGroup group, SampleGroup previous) => CalculateUtil.CalculateStdDev(group.Datas);

        protected override double FormulaSigma(IList<double?> downValues, int n)
        {
            // Worked example: S̄ 1.8 with c4 0.9 gives sigma 2.
            return AverageOf(downValues) / Const(c => c.C4, SpcConstants.C4, n);
        }

        protected override void FormulaLines(double upCenter, IList<double?> downValues, int n, out ControlLine up, out ControlLine down)
        {
            var sBar = AverageOf(downValues);
            var a3 = Const(c => c.A3, SpcConstants.A3, n);
            // Worked example: center 20, A3 1.5 and S̄ 2 give limits 17 to 23.
            up = new ControlLine { Cl = upCenter, Ucl = upCenter + a3 * sBar, Lcl = upCenter - a3 * sBar };
            // The standard-deviation chart centers on S̄, with B3·S̄ below and B4·S̄ above.
            down = new ControlLine { Cl = sBar, Ucl = Const(c => c.B4, SpcConstants.B4, n) * sBar, Lcl = Const(c => c.B3, SpcConstants.B3, n) * sBar };
        }
    }
}
