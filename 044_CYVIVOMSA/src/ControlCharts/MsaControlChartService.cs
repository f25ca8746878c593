/*
 * Turns an analysed MSA bill into a computed control chart. AnalysisControlChart takes the plan,
 * judge rule and constant set from the bill and creates the chart and the sample groups through
 * virtual hooks. Only when the chart is a sample-group chart does it fill in limits, subgroup
 * data, warning rules and a constant table indexed by subgroup size, then call GetDrawData.
 * Afterwards it gathers the distinct descriptions of triggered rules into RullWarnings. In this
 * class GetSampleDatas returns an empty list and CreateSpcChart returns an XBarRCharts; both are
 * virtual, so a derived service can replace them.
 */
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Core.Common.Service;
using CYVIVO.Domain.Validation;
using CYVIVO.ControlChart.SpcUtils;
using CYVIVO.ControlChart.ChartDatas;
using CYVIVO.ControlChart.ChartDatas.SpcXBarRCharts;
using CYVIVO.ControlChart.SpcWarningRull;
using CYVIVO.MSA.Const;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.JudgeRules;
using CYVIVO.MSA.Plans;
using CYVIVO.ControlChart.ChartDatas.SpcLineCharts;
using CYVIVO.ControlChart.Extension;

namespace CYVIVO.MSA.ControlCharts
{
    /// <summary>
    /// MSA控制图分析
    /// </summary>
    public class MsaControlChartService : DomainService
    {
        /// <summary>
        /// 单据分析后计算控制图数据
        /// </summary>
        /// <param name="bill">单据基类</param>
        /// <returns>控制图</returns>
        public virtual SpcChartBase AnalysisControlChart(MsaAnalysisBillBase bill)
        {
            MsaPlan plan = bill.MsaPlan;
            MsaJudgeRule rule = bill.MsaJudgeRule;
            MsaConst con = bill.MsaConst;

            SpcChartBase ctrlCht = CreateSpcChart();
            var sDatas = GetSampleDatas(bill);

            // A chart that is not a SpcSampleGroupCharts gets no configuration, and the method
            // returns null, so callers must handle a null result.
            if (ctrlCht is SpcSampleGroupCharts)
            {
                var spcCtrlCht = ctrlCht as SpcSampleGroupCharts;

                spcCtrlCht.Usl = plan.LimitUpper;
                spcCtrlCht.Lsl = plan.LimitLower;
                spcCtrlCht.Digits = 4;
                spcCtrlCht.SampleGroupDatas = sDatas;
                // The subgroup size comes from the plan's MeasureQty, and the same value sets how
                // far the constant table is built, so the two stay consistent.
                spcCtrlCht.SubGroupSize = plan.MeasureQty;
                spcCtrlCht.SubGroupCount = sDatas.Count;
                spcCtrlCht.Rulls = GetChartRull(rule);
                spcCtrlCht.ChartConst = GetChartConst(con, plan.MeasureQty);
                spcCtrlCht.SelectEnabled = true;
                spcCtrlCht.ShowSampleTimeInDataInfo = false;
                spcCtrlCht.StdEstimateMode = EstimateMode.CalStd;
                spcCtrlCht.ChartMaximum = spcCtrlCht.SampleGroupDatas.Count;
                spcCtrlCht.ShowSlLine = true;
                // Every setting above must be assigned before GetDrawData, which computes the
                // chart from them; RullWarnings is cleared only after that computation and then
                // rebuilt from its result.
                spcCtrlCht.GetDrawData();
                spcCtrlCht.RullWarnings = string.Empty;

                // Flattens the warnings of every plotted point and keeps each rule description
                // once, e.g. two points flagged by the same rule yield one entry; the entries are
                // joined with commas.
                var rullWarnings = spcCtrlCht.ChartsData.Datas.SelectMany(c => c.Warnings).Select(c => c.RullDescription).Distinct().ToList();
                if (rullWarnings.IsNotEmpty())
                {
                    spcCtrlCht.RullWarnings = string.Join(",", rullWarnings);
                }

                return spcCtrlCht;
            }

            return null;
        }

        protected virtual ChartCalConst GetChartConst(MsaConst con, int sampleQty)
        {
            ChartCalConst ctrlConst = new ChartCalConst();
            // Duplicate SampleQty rows under the constant set make ToDictionary throw an
            // ArgumentException.
            Dictionary<int, ControlChartConst> consts = con.ListControlChart.OrderBy(p => p.SampleQty).ToDictionary(p => p.SampleQty, p => p);

            List<double?> a2s = new List<double?>();
            List<double?> meA2s = new List<double?>();
            List<double?> d2s = new List<double?>();
            List<double?> d3s = new List<double?>();
            List<double?> d4s = new List<double?>();
            List<double?> a3s = new List<double?>();
            List<double?> c4s = new List<double?>();
            List<double?> b3s = new List<double?>();
            List<double?> b4s = new List<double?>();
            List<double?> e2s = new List<double?>();

            // Builds arrays of length sampleQty + 1, so index n holds the constants for subgroup
            // size n, and sizes with no row, such as 0 and 1, get null. E.g. sampleQty 3 with rows
            // for n = 2..10 gives A2 = [null, null, A2(2), A2(3)]. A negative sampleQty leaves
            // every array empty.
            for (int i = 0; i <= sampleQty; i++)
            {
                ControlChartConst constChart;
                consts.TryGetValue(i, out constChart);
                if (constChart != null)
                {
                    a2s.Add(constChart.A2);
                    // MeA2 and E2 have no column in ControlChartConst, so their entries are always
                    // null.
                    meA2s.Add(null);
                    d2s.Add(constChart.D2);
                    d3s.Add(constChart.D3);
                    d4s.Add(constChart.D4);
                    a3s.Add(constChart.A3);
                    c4s.Add(constChart.C4);
                    b3s.Add(constChart.B3);
                    b4s.Add(constChart.B4);
                    e2s.Add(null);
                }
                else
                {
                    a2s.Add(null);
                    meA2s.Add(null);
                    d2s.Add(null);
                    d3s.Add(null);
                    d4s.Add(null);
                    a3s.Add(null);
                    c4s.Add(null);
                    b3s.Add(null);
                    b4s.Add(null);
                    e2s.Add(null);
                }
            }

            ctrlConst.A2 = a2s.ToArray();
            ctrlConst.MeA2 = meA2s.ToArray();
            ctrlConst.D2 = d2s.ToArray();
            ctrlConst.D3 = d3s.ToArray();
            ctrlConst.D4 = d4s.ToArray();
            ctrlConst.A3 = a3s.ToArray();
            ctrlConst.C4 = c4s.ToArray();
            ctrlConst.B3 = b3s.ToArray();
            ctrlConst.B4 = b4s.ToArray();
            ctrlConst.E2 = e2s.ToArray();

            return ctrlConst;
        }

        /// <summary>
        /// 异常判定规则
        /// </summary>
        /// <param name="rule"></param>
        /// <returns></returns>
        private List<SpcRull> GetChartRull(MsaJudgeRule rule)
        {
            List<SpcRull> rulls = new List<SpcRull>();

            // Each rule is added only when its switch is on and its K value is present; a switch
            // with a null K adds nothing.
            if (rule.ContinuousSideInC && rule.ContinuousSideInCK != null) rulls.Add(new SpcKeepSideInCRull(rule.ContinuousSideInCK.Value));
            if (rule.ContinuousSideOutC && rule.ContinuousSideOutCK != null) rulls.Add(new SpcKeepSideOutCRull(rule.ContinuousSideOutCK.Value));
            // These two rules receive K + 1 as the first argument and K as the second, e.g. K = 2
            // gives (3, 2).
            if (rule.SideInA && rule.SideInAK != null) rulls.Add(new SpcKeepOneSideOutBRull(rule.SideInAK.Value + 1, rule.SideInAK.Value));
            if (rule.SideOutC && rule.SideOutCK != null) rulls.Add(new SpcKeepOneSideOutCRull(rule.SideOutCK.Value + 1, rule.SideOutCK.Value));
            // One setting produces two rule objects, one per direction, and the centre-line
            // setting below does the same, so the list can hold more rules than there are enabled
            // settings.
            if (rule.ContinuousUpOrDown && rule.ContinuousUpOrDownK != null)
            {
                rulls.Add(new SpcKeepUpRull(rule.ContinuousUpOrDownK.Value));
                rulls.Add(new SpcKeepDownRull(rule.ContinuousUpOrDownK.Value));
            }
            if (rule.OutOfControlLine && rule.OutOfControlLineK != null)
            {
                rulls.Add(new SpcOverValueRull(rule.OutOfControlLineK.Value));
            }
            if (rule.ContinuousSideOfCenterLine && rule.ContinuousSideCenterLineK != null)
            {
                rulls.Add(new SpcKeepUpOfCLRull(rule.ContinuousSideCenterLineK.Value));
                rulls.Add(new SpcKeepDownOfCLRull(rule.ContinuousSideCenterLineK.Value));
            }
            if (rule.ContinuousStaggered && rule.ContinuousStaggeredK != null)
            {
                rulls.Add(new SpcKeepStaggeredRull(rule.ContinuousStaggeredK.Value));
            }

            return rulls;
        }

        /// <summary>
        /// 获取计算MSA控制图的数据
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        protected virtual List<SampleGroup> GetSampleDatas(MsaAnalysisBillBase bill)
        {
            // The base implementation returns an empty list, which leaves SubGroupCount and
            // ChartMaximum at 0 in AnalysisControlChart.
            List<SampleGroup> groupDatas = new List<SampleGroup>();

            return groupDatas;

        }

        /// <summary>
        /// 创建控制图
        /// </summary>
        /// <param name="SameSubGroupSize">子组大小是否相同</param>
        /// <returns></returns>
        protected virtual SpcChartBase CreateSpcChart(bool SameSubGroupSize = false)
        {
            // A new chart object is created on every call, so no chart state is shared between
            // analyses.
            SpcChartBase ctrl = new XBarRCharts();
            return ctrl;
        }
    }
}
