/*
 * Draws a chart tile of the monthly closed rate from GetPdcaMonthsClosedRate, as a blue area
 * series set against a dashed green target line. BuildDataContext loads the monthly figures,
 * orders them by month number, labels each with its month, turns Qty/Total into a percentage and
 * fits the Y axis around both the data and the target. GetConstantLines reads the current month's
 * target setting and falls back to 90. BuildDataContext calls it first while targetRate still
 * holds -100, so the axis range can include the target.
 */
using DevExpress.Xpf.Charts;
using Range = DevExpress.Xpf.Charts.Range;
using CYVIVO.QMS.WorkBench;
using CYVIVO.QMS.WorkBench.Common;
using CYVIVO.Services;
using CYVIVO.Wpf.QMS.WorkBench.Common;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchChartBase.ViewModels;
using CYVIVO.WorkBenchCommon.Workbench.KPI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CYVIVO.Wpf.QMS.WorkBench.PQC
{

    [Quota("持续改进", "改善关闭率")]
    [ChartDefinition("关键管理事项", "改善关闭率", GroupName = "持续改进",
        Url = "pack://application:,,,/CYVIVO.Wpf.QMS.WorkBench;component/Images/MonthsClosedRate.jpg",
        Module = ModuleFlag.PQC)]
    internal class MonthsClosedRate : LineChart
    {
        private const string _groupName = "持续改进";
        private const string _title = "改善关闭率";

        protected override List<Series> CreateSeries()
        {
            SolidColorBrush b = new SolidColorBrush();
            // Fixed RGB fill for the area, drawn 80% transparent through the series Transparency
            // setting.
            b.Color = Color.FromRgb(30, 144, 255);
            // The qualitative scale shows each month label as a category, evenly spaced in the
            // order the points arrive.
            AreaSeries2D s = new AreaSeries2D
            {
                ArgumentScaleType = ScaleType.Qualitative,
                LabelsVisibility = true,
                Transparency = 0.8,
                Label = new SeriesLabel { TextPattern = "{V}%" },
                CrosshairLabelPattern = "{A} 关闭率：{V}%".L10N(),
                MarkerVisible = true,
                MarkerModel = new CircleMarker2DModel(),
                MarkerSize = 6,
                ShowInLegend = true,
                DisplayName = "关闭率".L10N(),
                ArgumentDataMember = "Argument",
                ValueDataMember = "Value",
                Brush = b
            };
            s.Label.ElementTemplate = new temps().seriesLabel.ElementTemplate;
            s.Label.ConnectorVisible = false;
            // Rotates the point value labels by 90 degrees.
            DevExpress.Xpf.Charts.MarkerSeries2D.SetAngle(s.Label, 90);
            List<Series> result = new List<Series>();
            result.Add(s);

            return result;
        }

        protected override AxisX2D CreateAxisx()
        {
            AxisX2D result = new AxisX2D();
            AxisLabel l = new AxisLabel();
            l.Angle = 0;
            result.Label = l;
            l.Padding = new Thickness(0, 0, 0, 0);

            // Crowded month labels may rotate or stagger but are never hidden.
            AxisLabelResolveOverlappingOptions op = new AxisLabelResolveOverlappingOptions();
            op.AllowHide = false;
            op.AllowRotate = true;
            op.AllowStagger = true;
            op.MinIndent = 0;
            l.SetValue(Axis2D.ResolveOverlappingOptionsProperty, op);

            result.QualitativeScaleOptions = new QualitativeScaleOptions();
            result.QualitativeScaleOptions.AutoGrid = false;

            return result;
        }

        protected override AxisY2D CreateAxisY()
        {
            AxisY2D result = new AxisY2D();
            result.Label = new AxisLabel();
            result.Label.Padding = new Thickness(0, 0, 0, 0);
            result.Interlaced = false;
            // Point values are already percentages, so the axis only appends the percent sign.
            result.Label.TextPattern = "{V}%";

            return result;
        }

        /// <summary>
        /// -100 marks a target that has not been loaded; GetConstantLines replaces it, so
        /// BuildDataContext calls that method only once.
        /// </summary>
        double targetRate = -100;
        protected override BaseChartViewModel BuildDataContext()
        {
            // On the first build, this loads the target before the axis range is worked out.
            if (targetRate == -100)
                GetConstantLines();
            var viewModel = new ChartCommonViewModel { Title = _title };

            var controller = AppRuntime.Service.Resolve<RateReportController>();
            var data = controller.GetPdcaMonthsClosedRate();
            // Ordered by month number alone, and that order decides the left-to-right order on the
            // category axis.
            data = data.OrderBy(d => d.Month).ToList();

            List<SeriesPoint> points =
                data.Select(item => new SeriesPoint(item.Month.ToString() + "月".L10N(), Math.Round(item.Qty.Value / item.Total.Value,3) * 100))
                    .ToList();
            // Skipped when there is no data, because Min and Max throw on an empty sequence, or
            // when the diagram is not built yet.
            if (data.Count > 0 && _diagram != null)
            {
                double min = points.Min(p => Convert.ToDouble(p.Value));
                double max = points.Max(p => Convert.ToDouble(p.Value));

                min = Math.Min(targetRate, min);
                max = Math.Max(targetRate, max);
                // Pads the range by 10% of the spread. The top uses the lowered min, so with data
                // 60–85 and target 90 the range 60–90 becomes 57 to 93.3.
                min = min - (max - min) * 0.1;
                max = max + (max - min) * 0.1;

                // Both ranges get the same span, so the whole axis is visible at once.
                _diagram.AxisY.WholeRange = new Range { MaxValue = max, MinValue = min };
                _diagram.AxisY.VisualRange = new Range { MaxValue = max, MinValue = min };
            }

            viewModel.BaseValues = points;

            // The base class derives the alert level from these points, keyed by the same group
            // and title as the target lookup.
            viewModel.ChartAlertLevel =
                base.GetChartAlertLevel(points, _groupName, _title);

            return viewModel;
        }

        protected override List<ConstantLine> GetConstantLines()
        {
            #region 单月达标线
            // Default target used when no setting is found for the current month.
            targetRate = 90;
            var controller = AppRuntime.Service.Resolve<QuotaTargetSettingController>();
            // Only a non-null setting for the current calendar month replaces the default.
            var target = controller.GetQuotaMonthTargetSetting(_groupName, _title, DateTime.Now.Month, 0);
            if (target != null)
                targetRate = Convert.ToDouble(target.Target);
            ConstantLine l = new ConstantLine();
            // The line and its title both use the resolved target, so 90 gives a green dashed line
            // labelled "90%".
            l.Value = targetRate;
            l.LineStyle = new LineStyle();
            // Dashes of 5 followed by gaps of 5, measured in units of line thickness.
            l.LineStyle.DashStyle = new DashStyle
            (new List<double> { 5, 5 }, 0);
            l.Brush = new SolidColorBrush(Colors.Green);
            l.LegendText = "目标线".L10N();
            l.Title = new ConstantLineTitle { Content = targetRate + "%" };
            l.Title.Alignment = DevExpress.Xpf.Charts.ConstantLineTitleAlignment.Near;
            l.Title.Foreground = l.Brush;
            return new List<ConstantLine>() { l };
            #endregion
        }

        protected override Legend CreateLegend()
        {
            // The negative margins pull the horizontal legend outward to the top right, above the
            // plot, without taking space from it.
            Legend legend = new Legend();
            legend.Visible = true;
            legend.BorderBrush = null;
            legend.Background = null;
            legend.Padding = new Thickness(0, -2, 0, 0);
            legend.Margin = new Thickness(-20, -6.8, -10, -15);
            legend.VerticalPosition =
                DevExpress.Xpf.Charts.VerticalPosition.TopOutside;
            legend.Orientation = System.Windows.Controls.Orientation.Horizontal;
            legend.HorizontalPosition =
                DevExpress.Xpf.Charts.HorizontalPosition.Right;

            return legend;
        }
    }
}
