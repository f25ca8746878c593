/*
 * Draws a chart tile of the daily offline rate of production items, using the figures from
 * GetItemLastWeekOfflineRate as an area series set against a dashed red alert line.
 * BuildDataContext loads the figures, sorts them by date, turns each one into a month/day label
 * and a percentage, and fits the Y axis around both the data and the target. The target comes from
 * GetConstantLines, which reads the current month's setting and falls back to 80. BuildDataContext
 * calls it first while targetRate still holds its -100 marker, so the axis can include the target.
 * Double-clicking the chart opens a popup with two top-five detail views.
 */
using DevExpress.Xpf.Charts;
using Range = DevExpress.Xpf.Charts.Range;
using CYVIVO.QMS.WorkBench;
using CYVIVO.QMS.WorkBench.Common;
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
using System.Windows.Input;
using System.Windows.Media;
using CYVIVO.Services;

namespace CYVIVO.Wpf.QMS.WorkBench.PQC
{
    [Quota("品质类", "生产物料下线率")]
    [ChartDefinition("关键指标", "生产物料下线率", GroupName = "品质类",
        Url = "pack://application:,,,/CYVIVO.Wpf.QMS.WorkBench;component/Images/ItemOfflineDaysRate.jpg",
        Module = ModuleFlag.PQC)]
    internal class ItemOfflineDaysRate : LineChart
    {
        private const string _groupName = "品质类";
        private const string _title = "生产物料下线率";

        /// <summary>
        /// -100 means the target has not been loaded yet; the first GetConstantLines call
        /// overwrites it, and after that BuildDataContext stops calling it.
        /// </summary>
        double targetRate = -100;
        public ItemOfflineDaysRate()
        {
            this.MouseDoubleClick += ItemOfflineRate2_MouseDoubleClick;
        }

        private void ItemOfflineRate2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Each double-click builds new detail controls and a new 1300x650 popup, so nothing is
            // kept between openings.
            var list = new List<PopupItem>();

            ItemOfflineTop2 itemOfflineTop2 = new ItemOfflineTop2();
            ItemOfflineSupplierRate2 itemOfflineSupplierRate2 = new ItemOfflineSupplierRate2();

            list.Add(new PopupItem { Title = "主要下线物料Top5".L10N(), InfoContent = itemOfflineTop2 });
            list.Add(new PopupItem { Title = "主要下线物料供应商Top5".L10N(), InfoContent = itemOfflineSupplierRate2 });
            var form = new PopupForm();
            form.Items = list;
            form.Height = 650;
            form.Width = 1300;
            form.ShowDialog();
        }

        protected override List<Series> CreateSeries()
        {           
            SolidColorBrush b = new SolidColorBrush();

            // The qualitative argument scale treats each "M/D" label as a category and spaces the
            // points evenly in the order they are given, which is why the data is sorted first.
            AreaSeries2D s = new AreaSeries2D
            {
                ArgumentScaleType = ScaleType.Qualitative,
                LabelsVisibility = true,
                Transparency = 0.8,
                Label = new SeriesLabel { TextPattern = "{V}%" },
                CrosshairLabelPattern = "{A} 下线率：{V}%".L10N(),
                MarkerVisible = true,
                MarkerModel = new CircleMarker2DModel(),
                MarkerSize = 6,
                ShowInLegend = true,
                DisplayName = "下线率".L10N(),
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
            
            // Crowded X labels may rotate or stagger but are never hidden, so every day keeps its
            // label.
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
            // Values are already percentages, for example 11.7, so the pattern only appends the
            // percent sign.
            result.Label.TextPattern = "{V}%";

            return result;
        }

        protected override BaseChartViewModel BuildDataContext()
        {
            // On the first build only, this loads targetRate so the axis range below can include
            // the target.
            if (targetRate == -100)
                GetConstantLines();
            var viewModel = new ChartCommonViewModel { Title = _title };

            var controller = AppRuntime.Service.Resolve<RateReportController>();
            var data = controller.GetItemLastWeekOfflineRate();
            // Sorting by year, then month, then day keeps the days in date order on the category
            // axis, even across a month or year boundary.
            data = data.OrderBy(d => d.Year).ThenBy(d => d.Month).ThenBy(d => d.Day).ToList();

            // Each rate is Qty/Total rounded to three decimals and then multiplied by 100, for
            // example 7/60 ≈ 0.1167 becomes 0.117 and is shown as 11.7.
            List<SeriesPoint> points =
                data.Select(item => new SeriesPoint(item.Month.ToString() + "/" + item.Day.ToString(), Math.Round(item.Qty.Value / item.Total.Value,3)*100))
                    .ToList();
            // Skipped when there is no data, because Min and Max throw on an empty sequence, or
            // when the diagram does not exist yet; in both cases the axis keeps its previous
            // range.
            if (data.Count > 0 && _diagram != null)
            {
                double min = points.Min(p => Convert.ToDouble(p.Value));
                double max = points.Max(p => Convert.ToDouble(p.Value));

                min = Math.Min(targetRate, min);
                max = Math.Max(targetRate, max);
                // Pads the range by 10% of the spread. The top uses the already lowered min, so
                // with data 5–20 and target 80 the range 5–80 becomes -2.5 to 88.25.
                min = min - (max - min) * 0.1;
                max = max + (max - min) * 0.1;

                // Setting both ranges makes the visible span and the full span the same.
                _diagram.AxisY.VisualRange = new Range { MaxValue = max, MinValue = min };
                _diagram.AxisY.WholeRange = new Range { MaxValue = max, MinValue = min };
            }

            viewModel.BaseValues = points;

            // The base class works out the alert level from these points, using the same group and
            // title as the target lookup.
            viewModel.ChartAlertLevel =
                base.GetChartAlertLevel(points, _groupName, _title);

            return viewModel;
        }

        protected override List<ConstantLine> GetConstantLines()
        {
            #region 单月预警线
            // Default target used when no setting exists for the current month.
            targetRate = 80;
            var controller = AppRuntime.Service.Resolve<QuotaTargetSettingController>();
            // Looks up the setting for the current calendar month; only a non-null result replaces
            // the default.
            var target = controller.GetQuotaMonthTargetSetting(_groupName,_title, DateTime.Now.Month, 0);
            if (target != null)
                targetRate = Convert.ToDouble(target.Target);
            ConstantLine l = new ConstantLine();
            // The line and its title both use the resolved target, so 80 gives a red dashed line
            // at 80 labelled "80%".
            l.Value = targetRate;
            l.LineStyle = new LineStyle();
            l.LineStyle.DashStyle = new DashStyle
            (new List<double> { 5, 5 }, 0);
            l.Brush = new SolidColorBrush(Colors.Red);
            l.LegendText = "预警线".L10N();
            l.Title = new ConstantLineTitle { Content = targetRate + "%" };
            l.Title.Alignment = DevExpress.Xpf.Charts.ConstantLineTitleAlignment.Near;
            l.Title.Foreground = l.Brush;
            return new List<ConstantLine>() { l };
            #endregion
        }  
        protected override Legend CreateLegend()
        {
            // The negative margins pull the horizontal legend outward so it sits above the plot at
            // the top right without taking space from it.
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
