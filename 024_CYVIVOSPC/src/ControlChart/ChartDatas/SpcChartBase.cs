/*
 * Provides the shared settings and result holder for every control chart. Each subclass implements
 * `GetDrawData`, which fills `ChartsData`. Inside it, `CheckRulls` attaches rule violations to
 * points, and `CollectRullWarnings`, which reads `ChartsData.Datas`, must run after those warnings
 * exist. `Round` applies `Digits` to every published number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.ControlChart.Extension;
using CYVIVO.ControlChart.SpcUtils;
using CYVIVO.ControlChart.SpcWarningRull;

namespace CYVIVO.ControlChart.ChartDatas
{
    /// <summary>
    /// 控制图基类：设置好样本、规则等之后调用 GetDrawData 计算绘图数据（ChartsData）
    /// </summary>
    [Serializable]
    public abstract class SpcChartBase
    {
        /// <summary>标题</summary>
        public string Title { get; set; }

        /// <summary>结果保留的小数位数</summary>
        public int Digits { get; set; } = 4;

        /// <summary>子组大小</summary>
        public int SubGroupSize { get; set; }

        /// <summary>子组数</summary>
        public int SubGroupCount { get; set; }

        /// <summary>判异规则</summary>
        public List<SpcRull> Rulls { get; set; } = new List<SpcRull>();

        /// <summary>描点是否可选</summary>
        public bool SelectEnabled { get; set; }

        /// <summary>数据信息中是否显示采样时间</summary>
        public bool ShowSampleTimeInDataInfo { get; set; }

        /// <summary>是否自动生成组名（序号）</summary>
        public bool AutoGroupName { get; set; }

        /// <summary>X 轴最多显示的点数</summary>
        public decimal ChartMaximum { get; set; }

        /// <summary>违反的规则说明（逗号分隔）</summary>
        public string RullWarnings { get; set; }

        /// <summary>绘图数据</summary>
        public SpcChartsData ChartsData { get; set; } = new SpcChartsData();

        /// <summary>
        /// 计算绘图数据
        /// </summary>
        public abstract void GetDrawData();

        /// <summary>
        /// 按 Digits 取整
        /// </summary>
        protected double Round(double value)
        {
            // This relies on the `ToFixed` extension with the current `Digits`, which defaults to
            // 4.
            return value.ToFixed(Digits);
        }

        /// <summary>
        /// 对一组描点值逐点检查全部规则，把违反的规则记到描点上
        /// </summary>
        protected void CheckRulls(IList<SpcChartPoint> points, IList<double> values, ControlLine line, bool upChart)
        {
            // The method does nothing when there are no rules or no line. `points` and `values`
            // must be index-aligned, with `points` at least as long as `values`. Each rule
            // receives the whole value list plus the index, so a rule can look at neighbouring
            // points. A point that breaks several rules gets one warning per rule.
            if (Rulls == null || Rulls.Count == 0 || line == null) return;
            for (int i = 0; i < values.Count; i++)
            {
                foreach (var rull in Rulls)
                {
                    if (rull != null && rull.IsViolated(values, i, line))
                    {
                        points[i].Warnings.Add(new SpcRullWarning { RullDescription = rull.RullDescription, IsUpChart = upChart });
                    }
                }
            }
        }

        /// <summary>
        /// 汇总违反的规则说明到 RullWarnings
        /// </summary>
        protected void CollectRullWarnings()
        {
            // Each rule description is listed once, even if it is violated on many points or on
            // both charts. When there are none, `RullWarnings` becomes an empty string rather than
            // null.
            var descriptions = ChartsData.Datas.SelectMany(p => p.Warnings).Select(w => w.RullDescription).Distinct().ToList();
            RullWarnings = descriptions.Count == 0 ? string.Empty : string.Join(",", descriptions);
        }
    }
}
