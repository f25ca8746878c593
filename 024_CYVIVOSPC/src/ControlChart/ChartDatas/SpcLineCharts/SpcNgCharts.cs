/*
 * Provides the base for count-type control charts. `GetDrawData` drops null samples and picks an
 * effective sample size n. It asks the subclass for the center and for the 3σ width at that n,
 * floors the lower limit at 0 and merges the result with `DefineControlLine`. It then builds one
 * point per sample, checks the rules against the unrounded values, and finally rounds the
 * published line, average and point values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.ControlChart.SpcUtils;

namespace CYVIVO.ControlChart.ChartDatas.SpcLineCharts
{
    /// <summary>
    /// 计数型控制图（不良率、不良数、缺陷数、单位缺陷数）。
    /// 子类给出描点值、中心线及按样本数计算的控制限。
    /// </summary>
    [Serializable]
    public abstract class SpcNgCharts : SpcChartBase
    {
        /// <summary>样本</summary>
        public List<NgSample> SampleDatas { get; set; } = new List<NgSample>();

        /// <summary>定制控制线</summary>
        public ControlLine DefineControlLine { get; set; }

        /// <summary>描点值</summary>
        protected abstract double PointValue(NgSample sample);

        /// <summary>中心线</summary>
        protected abstract double Center(IList<NgSample> samples, double sampleQty);

        /// <summary>样本数为 sampleQty 时控制限到中心线的距离（3σ）</summary>
        protected abstract double Width(double center, double sampleQty);

        /// <summary>
        /// 控制限是否随各点的样本数变化（是则每点给出自己的控制限）
        /// </summary>
        protected virtual bool VaryingLimits => false;

        /// <summary>
        /// 下控制限不小于 0
        /// </summary>
        protected static double Floor(double value) => value < 0 ? 0 : value;

        public override void GetDrawData()
        {
            // A null `SampleDatas` is treated as empty, and null entries are removed before
            // numbering, so fallback point numbers count only the samples that are kept.
            var samples = (SampleDatas ?? new List<NgSample>()).Where(s => s != null).ToList();
            ChartsData = new SpcChartsData();
            if (samples.Count == 0)
            {
                RullWarnings = string.Empty;
                return;
            }

            // A positive `SubGroupSize` wins. Otherwise n is the mean sample quantity: samples of
            // 50 and 100 give n = 75.
            double n = SubGroupSize > 0 ? SubGroupSize : samples.Average(s => (double)s.SampleQty);
            double center = Center(samples, n);
            var width = Width(center, n);
            // The lower limit is floored at 0 before the merge, so any value that
            // `DefineControlLine` supplies through the merge is taken as given.
            var line = ControlLine.Merge(new ControlLine { Cl = center, Ucl = center + width, Lcl = Floor(center - width) }, DefineControlLine);

            var values = new List<double>();
            int number = 0;
            foreach (var s in samples)
            {
                number++;
                var value = PointValue(s);
                values.Add(value);
                // `Number` falls back to the running position when the sample's own number is not
                // positive. `GroupName` uses that position when `AutoGroupName` is set or the
                // sample has no name.
                var point = new SpcChartPoint
                {
                    Number = s.Number > 0 ? s.Number : number,
                    GroupName = AutoGroupName || string.IsNullOrEmpty(s.GroupName) ? number.ToString() : s.GroupName,
                    SamplingTime = s.SamplingTime,
                    UpValue = value,
                    Values = new double[] { s.NgQty, s.SampleQty },
                    Source = s.Source,
                };
                // Per-point limits are measured around the merged center, so a defined center
                // shifts them too. Samples with a quantity of zero or less get no per-point
                // limits.
                if (VaryingLimits && s.SampleQty > 0)
                {
                    var w = Width(line.Cl, s.SampleQty);
                    point.Ucl = Round(line.Cl + w);
                    point.Lcl = Round(Floor(line.Cl - w));
                }
                ChartsData.Datas.Add(point);
            }

            // Rules are checked against the raw values and the merged line before anything is
            // rounded. Rounding happens afterwards, so the check does not depend on `Digits`.
            CheckRulls(ChartsData.Datas, values, line, true);
            ChartsData.Avg = Round(values.Average());
            ChartsData.UpChartControlLine = new ControlLine { Ucl = Round(line.Ucl), Cl = Round(line.Cl), Lcl = Round(line.Lcl) };
            foreach (var p in ChartsData.Datas) p.UpValue = Round(p.UpValue);
            CollectRullWarnings();
        }

        /// <summary>
        /// 总不良数 / 总样本数（样本数为 0 时为 0）
        /// </summary>
        protected static double Rate(IList<NgSample> samples)
        {
            var total = samples.Sum(s => (double)s.SampleQty);
            // A total of zero or less returns 0 instead of dividing. For example, 3 defectives in
            // 200 units give 0.015.
            return total <= 0 ? 0 : samples.Sum(s => (double)s.NgQty) / total;
        }
    }
}
