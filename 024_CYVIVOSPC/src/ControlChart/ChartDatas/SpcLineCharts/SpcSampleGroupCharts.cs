/*
 * Provides the base for measurement control charts. `GetDrawData` keeps groups that have data,
 * fixes the subgroup size n, and collects each group's up value and its down value relative to the
 * previous group. It takes the formula control lines from the subclass and, unless
 * `StdEstimateMode` is `UsingFormula`, replaces the up line with one based on the estimated sigma.
 * The user-defined lines are merged in last. Rules are checked on both charts. Capability indices
 * are computed from the unrounded mean and sigma, and then every published value is rounded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.ControlChart.Extension;
using CYVIVO.ControlChart.SpcUtils;

namespace CYVIVO.ControlChart.ChartDatas.SpcLineCharts
{
    /// <summary>
    /// 计量型控制图（上图为组的统计量，下图为组内变差）。
    /// 子类给出上/下图的描点值、按公式估计的标准差及控制线。
    /// </summary>
    [Serializable]
    public abstract class SpcSampleGroupCharts : SpcChartBase
    {
        /// <summary>规格上限</summary>
        public double? Usl { get; set; }

        /// <summary>规格下限</summary>
        public double? Lsl { get; set; }

        /// <summary>Cpk 高、中、低的分界（显示用）</summary>
        public decimal? CpkHigh { get; set; }
        public decimal? CpkMid { get; set; }
        public decimal? CpkLow { get; set; }

        /// <summary>是否做数据预测（显示用）</summary>
        public bool IsDataForecast { get; set; }

        /// <summary>是否显示规格线</summary>
        public bool ShowSlLine { get; set; }

        /// <summary>是否显示 Cpk</summary>
        public bool IsdisplayCpk { get; set; }

        /// <summary>样本组</summary>
        public List<SampleGroup> SampleGroupDatas { get; set; } = new List<SampleGroup>();

        /// <summary>标准差的估计方式</summary>
        public EstimateMode StdEstimateMode { get; set; }

        /// <summary>控制图系数（为空或缺项时取标准系数表）</summary>
        public ChartCalConst ChartConst { get; set; }

        /// <summary>定制的上图控制线</summary>
        public ControlLine DefineUpChartControlLine { get; set; }

        /// <summary>定制的下图控制线</summary>
        public ControlLine DefineDownChartControlLine { get; set; }

        /// <summary>上图描点值</summary>
        protected abstract double UpValue(SampleGroup group);

        /// <summary>下图描点值（previous 为前一个组，没有时为 null）</summary>
        protected abstract double? DownValue(SampleGroup group, SampleGroup previous);

        /// <summary>按控制图公式估计的标准差</summary>
        protected abstract double FormulaSigma(IList<double?> downValues, int n);

        /// <summary>按公式计算的上、下图控制线</summary>
        protected abstract void FormulaLines(double upCenter, IList<double?> downValues, int n, out ControlLine up, out ControlLine down);

        /// <summary>
        /// 子组大小：设置了取设置值，否则取第一组的数据个数
        /// </summary>
        protected int GroupSize(IList<SampleGroup> groups)
        {
            // With no positive `SubGroupSize`, n is the largest group length. Groups of 5 and 4
            // values give n = 5. `DefaultIfEmpty` and `Math.Max` keep n at least 1.
            if (SubGroupSize > 0) return SubGroupSize;
            return Math.Max(1, groups.Select(g => g.Datas?.Length ?? 0).DefaultIfEmpty(1).Max());
        }

        /// <summary>
        /// 取系数
        /// </summary>
        protected double Const(Func<ChartCalConst, double?[]> given, double?[] standard, int n)
        {
            // `given` is called only when `ChartConst` is set; otherwise null is passed along with
            // the standard table. A missing coefficient for n throws rather than returning a
            // value, which stops `GetDrawData` early.
            var value = SpcConstants.Get(ChartConst == null ? null : given(ChartConst), standard, n);
            if (!value.HasValue) throw new InvalidOperationException(string.Format("子组大小 {0} 没有对应的控制图系数", n));
            return value.Value;
        }

        public override void GetDrawData()
        {
            // Groups that are null or empty are dropped before numbering and before the
            // previous-group chaining, so a skipped group never serves as the predecessor for a
            // moving range.
            var groups = (SampleGroupDatas ?? new List<SampleGroup>()).Where(g => g != null && g.Datas != null && g.Datas.Length > 0).ToList();
            ChartsData = new SpcChartsData { Usl = Usl, Lsl = Lsl };
            if (groups.Count == 0)
            {
                RullWarnings = string.Empty;
                return;
            }

            // The same n drives the coefficient lookups, the `UsingFormula` sigma and the 3σ/√n
            // width.
            int n = GroupSize(groups);
            var upValues = new List<double>();
            var downValues = new List<double?>();
            // `previous` lets `DownValue` compare each group with the last kept one. The first
            // group is passed null.
            SampleGroup previous = null;
            int number = 0;
            foreach (var g in groups)
            {
                number++;
                var up = UpValue(g);
                var down = DownValue(g, previous);
                upValues.Add(up);
                downValues.Add(down);
                ChartsData.Datas.Add(new SpcChartPoint
                {
                    Number = g.Number > 0 ? g.Number : number,
                    GroupName = AutoGroupName || string.IsNullOrEmpty(g.GroupName) ? number.ToString() : g.GroupName,
                    SamplingTime = g.SamplingTime,
                    UpValue = up,
                    DownValue = down,
                    Values = g.Datas,
                    Source = g.Source,
                });
                previous = g;
            }

            var allValues = groups.SelectMany(g => g.Datas).ToList();
            double upCenter = upValues.Average();
            ControlLine upLine, downLine;
            // Both lines always come from the formula first. The down line is never replaced by
            // the estimated sigma; only a defined line merged below changes it.
            FormulaLines(upCenter, downValues, n, out upLine, out downLine);

            double sigma = EstimateSigma(groups, allValues, downValues, n);
            // For example, sigma 2 and n 4 give a width of 3·2/√4 = 3. When sigma is 0 or less,
            // the formula up line is kept.
            if (StdEstimateMode != EstimateMode.UsingFormula && sigma > 0)
            {
                // 非公式估计时，上图控制限取中心线 ± 3σ/√n
                var width = 3 * sigma / Math.Sqrt(UpChartGroupSize(n));
                upLine = new ControlLine { Cl = upCenter, Ucl = upCenter + width, Lcl = upCenter - width };
            }

            // The defined lines are merged after the sigma-based replacement, so they are combined
            // with whichever up line was chosen.
            upLine = ControlLine.Merge(upLine, DefineUpChartControlLine);
            downLine = ControlLine.Merge(downLine, DefineDownChartControlLine);

            CheckRulls(ChartsData.Datas, upValues, upLine, true);
            var downPoints = new List<SpcChartPoint>();
            var downList = new List<double>();
            // Points without a down value, such as the first point of a moving-range chart, are
            // left out. The remaining points and values are rebuilt as parallel lists so
            // `CheckRulls` indexes them consistently.
            for (int i = 0; i < downValues.Count; i++)
            {
                if (!downValues[i].HasValue) continue;
                downPoints.Add(ChartsData.Datas[i]);
                downList.Add(downValues[i].Value);
            }
            CheckRulls(downPoints, downList, downLine, false);

            ChartsData.Avg = Round(allValues.Average());
            ChartsData.StdDev = Round(sigma);
            // Capability uses the unrounded mean and sigma. Only the published `Avg` and `StdDev`
            // are rounded.
            CalculateCapability(allValues.Average(), sigma);
            ChartsData.UpChartControlLine = RoundLine(upLine);
            ChartsData.DownChartControlLine = RoundLine(downLine);
            foreach (var p in ChartsData.Datas)
            {
                p.UpValue = Round(p.UpValue);
                if (p.DownValue.HasValue) p.DownValue = Round(p.DownValue.Value);
            }
            CollectRullWarnings();
        }

        /// <summary>
        /// 上图描点所代表的样本数（单值图为 1）
        /// </summary>
        protected virtual int UpChartGroupSize(int n)
        {
            return n;
        }

        /// <summary>
        /// 按估计方式得到过程标准差
        /// </summary>
        protected double EstimateSigma(IList<SampleGroup> groups, IList<double> allValues, IList<double?> downValues, int n)
        {
            switch (StdEstimateMode)
            {
                case EstimateMode.CalStd:
                    // `CalStd` takes the standard deviation of every value in all groups pooled
                    // into one list, ignoring the group boundaries.
                    return CalculateUtil.CalculateStdDev(allValues);
                case EstimateMode.UsingPoolValue:
                    double sum = 0;
                    int dof = 0;
                    foreach (var g in groups)
                    {
                        if (g.Datas.Length < 2) continue;
                        var s = CalculateUtil.CalculateStdDev(g.Datas);
                        // Each group contributes its variance weighted by its degrees of freedom.
                        // For example, sizes 3 and 5 with s of 1 and 2 give sum 1·2 + 4·4 = 18 and
                        // dof 6, so sigma = √3 ≈ 1.732. Groups of one value are skipped.
                        sum += s * s * (g.Datas.Length - 1);
                        dof += g.Datas.Length - 1;
                    }
                    // 组内没有自由度（如单值图）时按公式估计
                    return dof > 0 ? Math.Sqrt(sum / dof) : FormulaSigma(downValues, n);
                default:
                    return FormulaSigma(downValues, n);
            }
        }

        private void CalculateCapability(double avg, double sigma)
        {
            // When sigma is 0 or less, every capability field stays at its default of 0.
            if (sigma <= 0) return;
            if (Usl.HasValue)
                ChartsData.Cpu = Round((Usl.Value - avg) / (3 * sigma));
            if (Lsl.HasValue)
                ChartsData.Cpl = Round((avg - Lsl.Value) / (3 * sigma));
            // Cp, Ca and the two-sided Cpk need both limits. With only one limit, Cpk copies the
            // one-sided index already computed.
            if (Usl.HasValue && Lsl.HasValue)
            {
                var tolerance = Usl.Value - Lsl.Value;
                ChartsData.Cp = Round(tolerance / (6 * sigma));
                var mid = (Usl.Value + Lsl.Value) / 2;
                // For example, with USL 10, LSL 0 and a mean of 6, the midpoint is 5 and Ca =
                // (6−5)/5 = 0.2. A zero tolerance yields a Ca of 0.
                ChartsData.Ca = tolerance == 0 ? 0 : Round((avg - mid) / (tolerance / 2));
                // This uses the distance to the nearer limit: with USL 10, LSL 0, a mean of 6 and
                // σ 1, Cpk = min(4, 6)/3 ≈ 1.333.
                ChartsData.Cpk = Round(Math.Min(Usl.Value - avg, avg - Lsl.Value) / (3 * sigma));
            }
            else if (Usl.HasValue)
                ChartsData.Cpk = ChartsData.Cpu;
            else if (Lsl.HasValue)
                ChartsData.Cpk = ChartsData.Cpl;
        }

        private ControlLine RoundLine(ControlLine line)
        {
            // A null line returns null so that `DownChartControlLine` can stay unset.
            if (line == null) return null;
            return new ControlLine { Ucl = Round(line.Ucl), Cl = Round(line.Cl), Lcl = Round(line.Lcl) };
        }

        /// <summary>
        /// 有值项的平均（没有时为 0）
        /// </summary>
        protected static double AverageOf(IList<double?> values)
        {
            // Null entries are skipped, and an all-null or empty list yields 0 instead of throwing
            // from `Average`.
            var list = values.Where(v => v.HasValue).Select(v => v.Value).ToList();
            return list.Count == 0 ? 0 : list.Average();
        }
    }
}
