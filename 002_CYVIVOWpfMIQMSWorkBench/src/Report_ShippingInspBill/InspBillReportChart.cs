/*
 * Shows the finished-goods inspection batch pass rate as an area series over dates, with an
 * optional dashed target line and a Y axis scaled around the data. BuildDataContext first calls
 * GetConstantLines, which reads this month's target into targetRate. It then calls GetDatas, which
 * fills the series, widens the axis range to include that target and computes the alert level that
 * the view model carries. A double-click opens a modal popup holding four Top10 breakdown charts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Charts;
using Range = DevExpress.Xpf.Charts.Range;
using CYVIVO.MI.QMS.WorkBench.Report_ShippingInspBill;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchChartBase.ViewModels;
using CYVIVO.WorkBenchCommon.Workbench.KPI;

namespace CYVIVO.Wpf.MI.QMS.WorkBench.Report_ShippingInspBill
{
    /// <summary>
    /// 成品检验批次合格率图表
    /// </summary>
    [ChartDefinition("关键指标", "成品检验批次合格率", GroupName = "品质类", Url = "pack://application:,,,/CYVIVO.Wpf.MI.QMS.WorkBench;component/Images/InspBillReportChart.jpg", Module = ModuleFlag.QMS)]
    [Quota("品质类", "成品检验批次合格率")]
    class InspBillReportChart : LineChart
    {
        private const string _GroupName = "品质类";

        private const string _Title = "成品检验批次合格率";

        /// <summary>
        /// 区域图
        /// </summary>
        private AreaSeries2D areaSeries2D;

        /// <summary>
        /// 目标合格率
        /// </summary>
        private double targetRate = -1;

        /// <summary>
        /// 报警等级
        /// </summary>
        private ChartAlertLevel level = ChartAlertLevel.Normal;

        /// <summary>
        /// 初始化
        /// </summary>
        public InspBillReportChart()
        {
            this.MouseDoubleClick += InspBill_MouseDoubleClick;

            DiagramDesigner.SetToolBarTitle(this, ("品质-成品检验批次合格率").L10N());
        }

        /// <summary>
        /// Each double-click creates new instances of the four breakdown charts and shows them in a
        /// 1300 by 650 dialog. ShowDialog blocks until that dialog is closed.
        /// </summary>
        private void InspBill_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var items = new List<PopupItem>();
            items.Add(new PopupItem { Title = "主要不良产品Top10", InfoContent = new InspBillItemReportChart() });
            items.Add(new PopupItem { Title = "主要不良产线Top10", InfoContent = new InspBillLineReportChart() });
            items.Add(new PopupItem { Title = "主要不良故障Top10", InfoContent = new InspBillDefectReportChart() });
            items.Add(new PopupItem { Title = "主要不良客户Top10", InfoContent = new InspBillCustomerReportChart() });

            var popupWindow = new PopupForm();

            popupWindow.Items = items;
            popupWindow.Width = 1300;
            popupWindow.Height = 650;
            popupWindow.ShowDialog();
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        private void GetDatas()
        {
            var points = new List<SeriesPoint>();
            var inspBillReportList = AppRuntime.Service.Resolve<ShippingInspBillReportController>().GetInspBillReport();
            // A null or empty result goes to the else branch, which clears the series and shows a
            // fixed 0–100 axis.
            if (inspBillReportList != null && inspBillReportList.Count > 0)
            {
                //数据
                foreach (var d in inspBillReportList)
                {
                    // Dates become month/day text with no year, and the qualitative axis shows the
                    // points in the order the controller returns them.
                    string strTime = d.Time.ToString("MM/dd");
                    // The rate is rounded to three decimals and then scaled to a percentage, e.g.
                    // 0.9876 becomes 0.988 and then about 98.8.
                    double value = (double)Math.Round(d.Rate, 3) * 100d;
                    points.Add(new SeriesPoint(strTime, value));
                }
                areaSeries2D.Points.Clear();
                areaSeries2D.Points.AddRange(points);
                var minValue = points.Min(p => Convert.ToDouble(p.Value));
                var maxValue = points.Max(p => Convert.ToDouble(p.Value));

                // A targetRate of -1 means no target was loaded. When a target exists, the range
                // is widened to include it so the target line stays inside the axis, e.g. data
                // from 95.2 to 98.0 with a target of 99 gives a range of 95.2 to 99.
                if (targetRate != -1)
                {
                    minValue = Math.Min(targetRate, minValue);
                    maxValue = Math.Max(targetRate, maxValue);
                }
                // Adds 10% padding to each end. With 95.2 and 98.0, the bottom becomes 95.2 − 0.28
                // = 94.92. The top is padded using the already lowered bottom, so it becomes 98.0
                // + 0.308 = 98.308.
                minValue = minValue - ((maxValue - minValue) * 0.1);
                maxValue = maxValue + ((maxValue - minValue) * 0.1);

                // The bottom is clamped at 0. A span wider than 100 is capped by pulling the top
                // down to the bottom plus 100.
                minValue = minValue < 0 ? 0 : minValue;
                maxValue = (maxValue - minValue) > 100 ? minValue + 100 : maxValue;

                // Visual and whole ranges get the same bounds, so the visible axis spans the
                // entire allowed range.
                _diagram.AxisY.VisualRange = new Range() { MaxValue = maxValue, MinValue = minValue };
                _diagram.AxisY.WholeRange = new Range() { MaxValue = maxValue, MinValue = minValue };
            }
            else
            {
                areaSeries2D.Points.Clear();
                _diagram.AxisY.VisualRange = new Range() { MaxValue = 100, MinValue = 0 };
                _diagram.AxisY.WholeRange = new Range() { MaxValue = 100, MinValue = 0 };
            }
            // This runs on both branches, so an empty result still gets an alert level, computed
            // from an empty point list.
            level = GetChartAlertLevel(areaSeries2D.Points.ToList(), _GroupName, _Title);
        }

        protected override List<Series> CreateSeries()
        {
            var legendBrush = new SolidColorBrush();
            legendBrush.Color = Color.FromRgb(30, 144, 255);

            // With a qualitative scale, each date string is a separate category. Labels and
            // crosshair add "%" because the values are already percentages. A transparency of 0.8
            // keeps the filled area faint.
            this.areaSeries2D = new AreaSeries2D()
            {
                ArgumentScaleType = ScaleType.Qualitative,
                LabelsVisibility = true,
                Transparency = 0.8d,
                Label = new SeriesLabel() { TextPattern = "{V}%" },
                CrosshairLabelPattern = "合格率：{V}%",
                MarkerVisible = true,
                MarkerModel = new CircleMarker2DModel(),
                MarkerSize = 6,
                ShowInLegend=true,
                DisplayName= "合格率"
            };
            this.areaSeries2D.Label.ElementTemplate = new ReportChartTemplate().LineSeriesLabel.ElementTemplate;
            this.areaSeries2D.Label.ConnectorVisible = false;

            this.areaSeries2D.Brush = legendBrush;
            return new List<Series> { this.areaSeries2D };
        }

        /// <summary>
        /// X axis labels are drawn horizontally. On overlap they may rotate or stagger but are
        /// never hidden, and turning AutoGrid off stops the axis from thinning out date labels on
        /// its own.
        /// </summary>
        protected override AxisX2D CreateAxisx()
        {
            AxisX2D draw = new AxisX2D();
            AxisLabel label = new AxisLabel();
            label.Angle = 0;
            draw.Label = label;
            label.Padding = new Thickness(00, 0, 0, 0);

            AxisLabelResolveOverlappingOptions resolveOverlappingOptions = new AxisLabelResolveOverlappingOptions();
            resolveOverlappingOptions.AllowHide = false;
            resolveOverlappingOptions.AllowRotate = true;
            resolveOverlappingOptions.AllowStagger = true;
            resolveOverlappingOptions.MinIndent = 0;
            label.SetValue(Axis2D.ResolveOverlappingOptionsProperty, resolveOverlappingOptions);

            draw.QualitativeScaleOptions = new QualitativeScaleOptions();
            draw.QualitativeScaleOptions.AutoGrid = false;

            return draw;
        }

        protected override AxisY2D CreateAxisY()
        {
            AxisY2D draw = new AxisY2D();

            draw.Label = new AxisLabel();
            (draw as AxisBase).Label.Padding = new Thickness(00, 0, 0, 0);

            draw.Interlaced = false;

            // Y axis labels add "%" because the plotted values are already percentages, not
            // fractions.
            draw.Label.TextPattern = "{V}%";
            return draw;
        }

        /// <summary>
        /// 返回数据上下文
        /// </summary>
        /// <returns></returns>
        protected override BaseChartViewModel BuildDataContext()
        {
            // This call must come before GetDatas because it sets targetRate, which the axis range
            // uses. Its returned list is not used here.
            this.GetConstantLines();
            GetDatas();
            BaseChartViewModel mdl = new TestChartViewModel();
            mdl.Title = _Title;
            mdl.ChartAlertLevel = level;
            return mdl;
        }

        protected override List<ConstantLine> GetConstantLines()
        {
            // The target is looked up by group, title and the current calendar month. When none is
            // found, targetRate keeps its previous value (-1 on the first load) and the base
            // constant lines are returned.
            var item = AppRuntime.Service.Resolve<QuotaTargetSettingController>().GetQuotaMonthTargetSetting(_GroupName, _Title, DateTime.Now.Month);
            if (item != null)
            {
                targetRate = (double)item.Target;

                var legendBrush = new SolidColorBrush();
                legendBrush.Color = Color.FromRgb(0, 128, 0);

                // Draws a green dashed line (5 on, 5 off) at the target value, titled with the
                // target and a "%", e.g. a target of 98 shows "98%".
                var lightBlueLine = new ConstantLine()
                {
                    Value = targetRate,
                    LineStyle = new LineStyle() { DashStyle = new System.Windows.Media.DashStyle(new List<double>() { 5d, 5d }, 0) },
                    Brush = new SolidColorBrush(Colors.Green),
                    LegendText = "目标线",
                    Title = new ConstantLineTitle()
                    {
                        Content = targetRate.ToString() + "%",
                        Alignment = ConstantLineTitleAlignment.Near,
                        Foreground = legendBrush
                    }
                };


                return new List<ConstantLine> { lightBlueLine };
            }
            else
            {
                return base.GetConstantLines();
            }
        }

        protected override Legend CreateLegend()
        {
            // The legend sits above the plot at the right, with no border or background. Its
            // negative margins pull it toward the chart edges.
            Legend draw = new Legend();
            draw.Visible = true;

            draw.BorderBrush = null;//边框
            draw.Background = null; //背景 

            draw.Padding = new Thickness(0, -2, 0, 0);
            draw.Margin = new Thickness(-20, -6.8, -10, -15);

            draw.VerticalPosition = VerticalPosition.TopOutside;

            draw.Orientation = System.Windows.Controls.Orientation.Horizontal;

            draw.HorizontalPosition = HorizontalPosition.Right;

            return draw;
        }
    }
}
