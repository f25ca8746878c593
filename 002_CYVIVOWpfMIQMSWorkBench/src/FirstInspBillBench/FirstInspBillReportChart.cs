/*
 * Shows the daily first-inspection pass rate as an area chart, with an optional monthly target
 * line, and opens drill-down charts on double-click. CreateSeries builds the single area series
 * and keeps it in a field. BuildDataContext first calls GetConstantLines, which loads this month's
 * target into targetRate. It then calls GetDatas, which fills the series and sizes the Y axis
 * around both the data and that target. All values are percentages on a 0–100 scale.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using DevExpress.Xpf.Charts;
using Range = DevExpress.Xpf.Charts.Range;

using CYVIVO.MI.QMS.WorkBench.Report_FirstInspBill;
using CYVIVO.Services;
using CYVIVO.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchChartBase.ViewModels;
using CYVIVO.WorkBenchCommon.Workbench.KPI;
using CYVIVO.MI.QMS.WorkBench.FirstInspBillBench;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;

namespace CYVIVO.Wpf.MI.QMS.WorkBench.FirstInspBillBench
{
    /// <summary>
    /// 每日首检直通率
    /// </summary>
    [ChartDefinition("关键指标", "每日首检直通率", Module = ModuleFlag.SFC, Url = "pack://application:,,,/CYVIVO.Wpf.MI.QMS.WorkBench;component/Images/FirstPassRate.jpg", GroupName = _groupName)]
    [QuotaAttribute("品质类", "每日首检直通率")]
    public class FirstInspBillReportChart : LineChart
    {
        #region 成员
        /// <summary>
        /// The group name and title serve as the quota lookup keys for both the target and the
        /// alert level, as well as chart definition metadata.
        /// </summary>
        private const string _groupName = "品质类";
        private const string _title = "每日首检直通率";
        private AreaSeries2D areaSeries2D;
        /// <summary>
        /// A value of -1 means no target has been loaded. Any other value makes GetDatas widen the
        /// Y range to include the target, so the dashed target line stays visible even when every
        /// point is above or below it.
        /// </summary>
        private double targetRate = -1;
        /// <summary>
        /// 图表警示
        /// </summary>
        private ChartAlertLevel level = ChartAlertLevel.Normal;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public FirstInspBillReportChart()
        {
            this.MouseDoubleClick += FirstInspBillReport_MouseDoubleClick;
        }

        /// <summary>
        /// Reads the daily report rows, plots one point per row labelled by month and day, and sets
        /// the Y range. It writes to areaSeries2D, so CreateSeries must already have run.
        /// </summary>
        private void GetDatas()
        {
            var points = new List<SeriesPoint>();
            var fir = AppRuntime.Service.Resolve<FirstlnspBillReportController>().GetFirstlnspBillReport();
            if (fir != null && fir.Count > 0)
            {
                foreach (FirstInspBillReport s in fir)
                {
                    var timeString = s.Time.ToString("MM/dd");
                    // Rounding comes before scaling, so a rate of 0.9876 plots as 98.8.
                    var value = (double)Math.Round(s.Rate, 3) * 100;
                    points.Add(new SeriesPoint(timeString, value));
                }
                this.areaSeries2D.Points.Clear();
                this.areaSeries2D.Points.AddRange(points);
                var seriesMin = points.Min(p => Convert.ToDouble(p.Value));
                var seriesMax = points.Max(p => Convert.ToDouble(p.Value));
                if (targetRate != -1)
                {
                    seriesMin = Math.Min(targetRate, seriesMin);
                    seriesMax = Math.Max(targetRate, seriesMax);
                }
                // Each side is padded by 10% of the span, but the upper pad uses the already
                // lowered minimum. For 92 and 98 with a target of 95, the minimum becomes 92 − 0.6
                // = 91.4 and the maximum 98 + 0.66 = 98.66.
                seriesMin = seriesMin - (seriesMax - seriesMin) * 0.1;
                seriesMax = seriesMax + (seriesMax - seriesMin) * 0.1;
                // The floor is clamped at 0 and the span is capped at 100 units above the floor,
                // since the values are percentages.
                seriesMin = seriesMin < 0 ? 0 : seriesMin;
                seriesMax = seriesMax - seriesMin > 100 ? seriesMin + 100 : seriesMax;
                this._diagram.AxisY.VisualRange = new Range
                {
                    MaxValue = seriesMax,
                    MinValue = seriesMin,
                };
                this._diagram.AxisY.WholeRange = new Range
                {
                    MaxValue = seriesMax,
                    MinValue = seriesMin
                };
            }
            else
            {
                // With a null result or no rows, the series is emptied and the axis falls back to
                // the full 0–100 scale.
                this.areaSeries2D.Points.Clear();
                this._diagram.AxisY.VisualRange = new Range
                {
                    MaxValue = 100,
                    MinValue = 0,
                };
                this._diagram.AxisY.WholeRange = new Range
                {
                    MaxValue = 100,
                    MinValue = 0
                };
            }
            // The alert level is computed in both branches, from whatever points the series now
            // holds, and is later copied into the view model.
            this.level = GetChartAlertLevel(this.areaSeries2D.Points.ToList(), _groupName, _title);
        }

        /// <summary>
        /// Creates the one area series and keeps it in areaSeries2D, which GetDatas later clears
        /// and refills. The labels show {V}% because the point values are already multiplied by
        /// 100.
        /// </summary>
        protected override List<Series> CreateSeries()
        {
            var Brush = new SolidColorBrush();
            Brush.Color = Color.FromRgb(30, 144, 255);
            this.areaSeries2D = new AreaSeries2D();
            this.areaSeries2D.ArgumentScaleType = ScaleType.Qualitative;
            this.areaSeries2D.LabelsVisibility = true;
            this.areaSeries2D.Transparency = 0.8;
            this.areaSeries2D.Label = new SeriesLabel() { TextPattern = "{V}%" };
            this.areaSeries2D.CrosshairLabelPattern = "合格率：{V}%";
            this.areaSeries2D.MarkerVisible = true;
            this.areaSeries2D.MarkerModel = new CircleMarker2DModel();
            this.areaSeries2D.MarkerSize = 6;
            this.areaSeries2D.ShowInLegend = true;
            this.areaSeries2D.DisplayName = "合格率";
            this.areaSeries2D.Label.ElementTemplate = new ReportChartTemplate().LineSeriesLabel.ElementTemplate;
            this.areaSeries2D.Label.ConnectorVisible = false;
            this.areaSeries2D.Brush = Brush;
            var list = new List<Series>();
            list.Add(areaSeries2D);
            return list;
        }

        /// <summary>
        /// X axis labels stay horizontal and are never hidden; when they crowd, they may rotate or
        /// stagger instead. Grid lines are not placed automatically.
        /// </summary>
        protected override AxisX2D CreateAxisx()
        {
            AxisX2D axisx = new AxisX2D();
            var axisLabel = new AxisLabel();
            axisLabel.Angle = 0;
            axisx.Label = axisLabel;
            axisLabel.Padding = new Thickness(0, 0, 0, 0);
            AxisLabelResolveOverlappingOptions ro = new AxisLabelResolveOverlappingOptions();
            ro.AllowHide = false;
            ro.AllowRotate = true;
            ro.AllowStagger = true;
            ro.MinIndent = 0;
            axisLabel.SetValue(Axis2D.ResolveOverlappingOptionsProperty, ro);
            axisx.QualitativeScaleOptions = new QualitativeScaleOptions();
            axisx.QualitativeScaleOptions.AutoGrid = false;
            return axisx;
        }

        protected override AxisY2D CreateAxisY()
        {
            AxisY2D axisy = new AxisY2D();
            axisy.Label = new AxisLabel();
            axisy.Label.Padding = new Thickness(0, 0, 0, 0);
            axisy.Interlaced = false;
            axisy.Label.TextPattern = "{V}%";
            return axisy;
        }

        /// <summary>
        /// The order matters: GetConstantLines must set targetRate before GetDatas uses it to size
        /// the Y axis. GetDatas must also set level before it is copied into the view model.
        /// </summary>
        protected override BaseChartViewModel BuildDataContext()
        {
            GetConstantLines();
            GetDatas();
            var vm = new TestChartViewModel();
            vm.Title = _title;
            vm.ChartAlertLevel = this.level;
            return vm;
        }

        /// <summary>
        /// Looks up the target for this group and title in the current calendar month. When one is
        /// found, it returns a single dashed green line at that value, titled with the value and a
        /// percent sign; otherwise it returns the base lines.
        /// </summary>
        protected override List<ConstantLine> GetConstantLines()
        {
            var quota = AppRuntime.Service.Resolve<QuotaTargetSettingController>().GetQuotaMonthTargetSetting(_groupName, _title, DateTime.Now.Month);
            if (quota != null)
            {
                // The target is plotted on the same axis as the points, so it is expected on the
                // same 0–100 scale.
                targetRate = (double)quota.Target;
                var dashStyle = new List<double>
                {
                    5,5
                };
                var Color2 = new SolidColorBrush();
                Color2.Color = Color.FromRgb(0, 128, 0);
                var line = new ConstantLine();
                line.Value = targetRate;
                line.LineStyle = new LineStyle();
                line.LineStyle.DashStyle = new System.Windows.Media.DashStyle(dashStyle, 0);
                line.Brush = new SolidColorBrush(Colors.Green);
                line.LegendText = "目标线";
                line.Title = new ConstantLineTitle();
                line.Title.Content = targetRate.ToString() + "%";
                line.Title.Alignment = ConstantLineTitleAlignment.Near;
                line.Title.Foreground = Color2;
                var lines = new List<ConstantLine>();
                lines.Add(line);
                return lines;
            }
            return base.GetConstantLines();
        }

        /// <summary>
        /// The legend sits above the plot on the right with its items in a row; the negative
        /// margins pull it toward the chart edges.
        /// </summary>
        protected override Legend CreateLegend()
        {
            Legend legend = new Legend();
            legend.Visible = true;
            legend.BorderBrush = null;
            legend.Background = null;
            legend.Padding = new Thickness(0, -2, 0, 0);
            legend.Margin = new Thickness(-20, -6.8, -10, -15);
            legend.VerticalPosition = VerticalPosition.TopOutside;
            legend.Orientation = System.Windows.Controls.Orientation.Horizontal;
            legend.HorizontalPosition = HorizontalPosition.Right;
            return legend;
        }

        #region 查看详情
        /// <summary>
        /// Shows the top 10 item reportp.
        /// </summary>
        private void FirstInspBillReport_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Each double-click builds fresh item, defect and line drill-down charts and shows
            // them in a modal 1300 by 650 popup. ShowDialog blocks until the popup is closed.
            var Popupitem = new List<PopupItem>();
            Popupitem.Add(new PopupItem { Title = "主要不良物料Top10", InfoContent = new FirstInspBillItemReportChart() });
            Popupitem.Add(new PopupItem { Title = "主要不良故障Top10", InfoContent = new FirstInspBillDefectReportChart() });
            Popupitem.Add(new PopupItem { Title = "主要不良产线Top10", InfoContent = new FirstInspBillLineReportChart() });
            var form = new PopupForm();
            form.Items = Popupitem;
            form.Width = 1300;
            form.Height = 650;
            form.ShowDialog();
        }
        #endregion
    }
}
