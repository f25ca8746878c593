/*
 * Draws the incoming-inspection batch pass rate as a percentage area series, with one point per
 * record date and a dashed target line when a target exists for the current month.
 * BuildDataContext calls GetConstantLines before GetDatas, so targetRate is loaded before the Y
 * range is computed. GetDatas writes into areaSeries2D, which only CreateSeries assigns, so the
 * series must exist before data is loaded. The alert level found while loading data goes to the
 * view model. A double-click opens a modal popup with two detail charts.
 */
using DevExpress.Xpf.Charts;
using Range = DevExpress.Xpf.Charts.Range;
using CYVIVO.MI.QMS.WorkBench;
using CYVIVO.MI.QMS.WorkBench.Report_IqcBill;
using CYVIVO.Services;
using CYVIVO.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchChartBase.ViewModels;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchCommon.Workbench.KPI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CYVIVO.Wpf.MI.QMS.WorkBench.Report_IqcBill
{
    /// <summary>
    /// 来料批次合格率图
    /// </summary>
    [QuotaAttribute("品质类", "来料检验批次合格率")]
    [ChartDefinition("关键指标", "来料检验批次合格率", GroupName = _groupName,
                      Url = "pack://application:,,,/CYVIVO.Wpf.MI.QMS.WorkBench;component/Images/IqcBillReportChart.jpg",
                     Module = ModuleFlag.QMS)]
    public class IqcBillReportChart : LineChart
    {
        private const string _groupName = "品质类";
        private const string _title = "来料检验批次合格率";
        /// <summary>
        /// The single series, built by CreateSeries and refilled by GetDatas on each load.
        /// </summary>
        AreaSeries2D areaSeries2D;
        /// <summary>
        /// Target percentage from the monthly target setting; -1 means no target is loaded, and
        /// GetDatas then leaves the target out when sizing the Y axis.
        /// </summary>
        double targetRate = -1;
        ChartAlertLevel level = ChartAlertLevel.None;
        public IqcBillReportChart()
        {
            this.MouseDoubleClick += IqcBill_MouseDoubleClick;
            DiagramDesigner.SetToolBarTitle(this, "品质-来料检验批次合格率".L10N());
        }

        private void GetDatas()
        {
            List<SeriesPoint> points = new List<SeriesPoint>();
            // Each record gives one point, in the order the controller returns them. A null or
            // empty result takes the else branch, which shows an empty 0–100 axis.
            var iqcBillReport = AppRuntime.Service.Resolve<IqcBillReportController>().GetIqcBillReport();
            if (iqcBillReport != null && iqcBillReport.Count > 0)
            {
                foreach (var item in iqcBillReport)
                {
                    // Dates are labelled month/day without the year. Because the argument scale is
                    // qualitative, each label is its own category in list order.
                    string time = item.Time.ToString("MM/dd");
                    // The rate is rounded to three places and then scaled, so 0.98765 becomes
                    // 0.988 and is plotted as 98.8.
                    double percent = (double)Math.Round(item.Rate, 3) * 100;
                    points.Add(new SeriesPoint(time, percent));
                } 
                areaSeries2D.Points.Clear();
                areaSeries2D.Points.AddRange(points);
                var mix = points.Min(p => Convert.ToDouble(p.Value));
                var max = points.Max(p => Convert.ToDouble(p.Value));
                // Widens the range to include the target so the constant line stays inside the
                // axis.
                if(targetRate!=-1)
                {
                    mix = Math.Min(targetRate, mix);
                    max = Math.Max(targetRate, max);
                }
                // Pads the range by 10% of its span on each side. max uses the already lowered
                // min, so its padding is slightly larger. For example, points 90–98 with target 95
                // give min 90 − 0.8 = 89.2 and max 98 + 0.88 = 98.88.
                mix -= (max - mix) * 0.1;
                max += (max - mix) * 0.1;
                // The lower bound never goes below 0, and the span is capped at 100 by pulling max
                // down to min + 100.
                mix = mix < 0 ? 0 : mix;
                max = max - mix > 100 ? mix + 100 : max;
                // Both ranges get the same bounds, so the visible window equals the whole axis.
                _diagram.AxisY.VisualRange = new Range() { MaxValue = max, MinValue = mix };
                _diagram.AxisY.WholeRange = new Range { MaxValue = max, MinValue = mix };
            }
            else
            {
                areaSeries2D.Points.Clear();
                _diagram.AxisY.VisualRange = new Range() { MaxValue = 100, MinValue = 0 };
                _diagram.AxisY.WholeRange = new Range { MaxValue = 100, MinValue = 0 };
            }
            // Runs on both branches, so an empty chart still gets a level computed from an empty
            // point list.
            level = GetChartAlertLevel(areaSeries2D.Points.ToList(), _groupName, _title);
        }

        protected override List<Series> CreateSeries()
        {
            SolidColorBrush brush = new SolidColorBrush();
            brush.Color = Color.FromRgb(30, 144, 255);
            areaSeries2D = new AreaSeries2D();
            areaSeries2D.ArgumentScaleType = ScaleType.Qualitative;
            areaSeries2D.LabelsVisibility = true;
            areaSeries2D.Transparency = 0.8;
            areaSeries2D.Label = new SeriesLabel();
            // Point labels and the Y axis both append % because the values are already multiplied
            // by 100.
            areaSeries2D.Label.TextPattern = "{V}%";
            areaSeries2D.CrosshairLabelPattern = "合格率：{V}%";
            areaSeries2D.MarkerVisible = true;
            areaSeries2D.MarkerModel = new CircleMarker2DModel();
            areaSeries2D.MarkerSize = 6;
            areaSeries2D.ShowInLegend = true;
            areaSeries2D.DisplayName = "合格率";
            areaSeries2D.Label.ElementTemplate = new ReportChartTemplate().LineSeriesLabel.ElementTemplate;
            areaSeries2D.Label.ConnectorVisible = false;
            areaSeries2D.Brush = brush;
            List<Series> list = new List<Series>();
            list.Add(areaSeries2D);
            return list;
        }

        protected override AxisX2D CreateAxisx()
        {
            AxisX2D axis = new AxisX2D();

            AxisLabel label = new AxisLabel()
            { Angle = 0 };
            axis.Label = label;
            label.Padding = new Thickness
                (0, 0, 0, 0);
            AxisLabelResolveOverlappingOptions a = new AxisLabelResolveOverlappingOptions(); //设置计量题坐标样式

            a.AllowHide = false;
            a.AllowRotate = true;
            a.AllowStagger = true;
            a.MinIndent = 0;
            label.SetValue(Axis2D.ResolveOverlappingOptionsProperty, a);

            axis.QualitativeScaleOptions = new QualitativeScaleOptions();
            axis.QualitativeScaleOptions.AutoGrid = false;
            return axis;
        }

        protected override AxisY2D CreateAxisY()
        {
            AxisY2D axis = new AxisY2D();
            axis.Label = new AxisLabel();
            axis.Label.Padding = new Thickness(0, 0, 0, 0);
            axis.Interlaced = false;
            axis.Label.TextPattern = "{V}%";
            return axis;
        }

        protected override BaseChartViewModel BuildDataContext()
        {
            // Called only to set targetRate, and its returned list is discarded here. It has to
            // run before GetDatas.
            GetConstantLines();
            GetDatas();
            var view = new TestChartViewModel();
            view.Title = _title;
            view.ChartAlertLevel = level;
            return view;
        }

        protected override List<ConstantLine> GetConstantLines()
        {
            // Looks up the target for the current calendar month by this chart's group and title.
            // When none is found, the base class's constant lines are returned and targetRate
            // keeps whatever value it had.
            var data = AppRuntime.Service.Resolve<QuotaTargetSettingController>().GetQuotaMonthTargetSetting(_groupName, _title, DateTime.Now.Month, 0);
            if (data != null)
            {
                targetRate = data.Target;
                SolidColorBrush br = new SolidColorBrush();
                br.Color = Color.FromRgb(0, 128, 0);
                ConstantLine constantLine = new ConstantLine();
                constantLine.Value = targetRate;
                constantLine.LineStyle = new LineStyle();
                constantLine.LineStyle.DashStyle = new DashStyle(new List<double>() { 5, 5 }, 0);
                constantLine.Brush = new SolidColorBrush(Colors.Green);
                constantLine.LegendText = "目标线";
                constantLine.Title = new ConstantLineTitle();
                constantLine.Title.Content = targetRate.ToString() + "%";
                constantLine.Title.Alignment = ConstantLineTitleAlignment.Near;
                constantLine.Title.Foreground = br;

                return new List<ConstantLine>() { constantLine };
            }
            return base.GetConstantLines();
        }



        protected override Legend CreateLegend()
        {
            return new Legend()
            {
                Visible = true,
                BorderBrush = null,
                Background = null,
                Padding = new Thickness
                (
                    0,
                    -2,
                    0,
                    0
                ),
                Margin = new Thickness
                (
                  -20,
                    -6.80,
                    -10,
                    -15
                ),
                VerticalPosition = VerticalPosition.TopOutside,
                Orientation = Orientation.Horizontal,
                HorizontalPosition = HorizontalPosition.Right
            };
        }

        /// <summary>
        /// Each double-click builds new instances of both detail charts and blocks in ShowDialog
        /// until the popup closes.
        /// </summary>
        private void IqcBill_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            List<PopupItem> popups = new List<PopupItem>();
            popups.Add(
                new PopupItem()
                {
                    Title = "主要不良物料Top10",
                    InfoContent = new IqcBillItemReportChart()
                });
            popups.Add(
                new PopupItem()
                {
                    Title = "近7天来料最差供应商排名",
                    InfoContent = new IqcBillSupplierReportChart()
                });
            PopupForm form = new PopupForm();
            form.Items = popups;
            form.Width = 1300;
            form.Height = 650;
            form.ShowDialog();
        }
    }
}
