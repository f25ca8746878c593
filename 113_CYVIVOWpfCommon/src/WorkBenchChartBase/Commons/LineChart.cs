/*
 * Builds an XY chart on the ReportChartBase control. InitControl assembles the diagram once from
 * overridable factories for the X axis, the Y axis, the secondary Y axes and the series. Each
 * Refresh then redraws the target lines on the primary Y axis and binds data-member series to the
 * view model's ChartDataSource. GetChartAlertLevel compares the newest point with this month's
 * quota target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchCommon.Workbench.KPI;
using DevExpress.Xpf.Charts;

namespace CYVIVO.Wpf.WorkBenchChartBase.Commons
{
    /// <summary>
    /// XY 图表（折线、面积、柱）：子类给出序列、X/Y 轴、次 Y 轴、图例和目标线（GetConstantLines，画在 Y 轴上）。
    /// </summary>
    public abstract class LineChart : ReportChartBase
    {
        protected XYDiagram2D _diagram;

        protected override void InitControl()
        {
            // base.InitControl has to run first because it creates _control, and the diagram is
            // assigned to _control at the end of this method.
            base.InitControl();
            _diagram = new XYDiagram2D { AxisX = CreateAxisx(), AxisY = CreateAxisY() };
            foreach (var axis in CreateSecondarAxisY()) _diagram.SecondaryAxesY.Add(axis);
            foreach (var series in CreateSeries()) _diagram.Series.Add(series);
            _control.Diagram = _diagram;
        }

        protected virtual List<Series> CreateSeries()
        {
            return new List<Series>();
        }

        protected virtual AxisX2D CreateAxisx()
        {
            return new AxisX2D();
        }

        protected virtual AxisY2D CreateAxisY()
        {
            return new AxisY2D();
        }

        protected virtual List<SecondaryAxisY2D> CreateSecondarAxisY()
        {
            return new List<SecondaryAxisY2D>();
        }

        /// <summary>
        /// 目标线（预警线）；默认没有。
        /// </summary>
        protected virtual List<ConstantLine> GetConstantLines()
        {
            return new List<ConstantLine>();
        }

        /// <summary>
        /// 取数据后，目标线画到 Y 轴上，序列的数据源（DataContext 的 ChartDataSource）交给有数据成员的序列。
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            // The lines are cleared before they are re-added because Refresh runs again on every
            // timer tick. Without the clear, the same target lines would pile up on the axis.
            _diagram.AxisY.ConstantLinesInFront.Clear();
            foreach (var line in GetConstantLines()) _diagram.AxisY.ConstantLinesInFront.Add(line);
            if ((DataContext as CYVIVO.WorkBenchChartBase.ViewModels.BaseChartViewModel)?.ChartDataSource is object source)
            {
                // Only series with a ValueDataMember are bound, so series without one keep the
                // points they already hold. The pattern match skips binding when DataContext is
                // not a BaseChartViewModel or when its source is null.
                foreach (var series in _diagram.Series.Where(s => s.ValueDataMember != null)) series.DataSource = source;
            }
        }

        /// <summary>
        /// 预警级别：当月没有配置指标（分组名为编码、标题为名称）时为 NoConfig；没有数据时为 None；
        /// 最新一点达到目标为 Green，否则为 Red。
        /// </summary>
        protected ChartAlertLevel GetChartAlertLevel(List<SeriesPoint> points, string groupName, string title)
        {
            // The quota is looked up on every call for the current calendar month (1 to 12), using
            // the group name and title as the key.
            var quota = AppRuntime.Service.Resolve<QuotaTargetSettingController>().GetQuotaMonthTargetSetting(groupName, title, DateTime.Now.Month);
            if (quota == null) return ChartAlertLevel.NoConfig;
            if (points == null || points.Count == 0) return ChartAlertLevel.None;
            // Only the last point counts. With a target of 90, a last value of 92 or 90 gives
            // Green and 89.5 gives Red. The config check runs before the data check, so a missing
            // quota reports NoConfig even when there are no points.
            return points.Last().Value >= quota.Target ? ChartAlertLevel.Green : ChartAlertLevel.Red;
        }
    }
}
