/*
 * Builds a bar-and-line chart of the items with the largest offline quantities by overriding the
 * LineChart hooks that supply axes, series, legend and view model. CreateSeries keeps both series
 * in fields, and GetDatas, run from BuildDataContext, fetches data from RateReportController and
 * refills them. Bars show each item's quantity on the primary Y axis, and the line shows the
 * running cumulative share on the secondary Y axis, so its last point reaches 100 whenever the
 * total is non-zero.
 */
using DevExpress.Xpf.Charts;
using CYVIVO.QMS.WorkBench.Common;
using CYVIVO.Wpf;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CYVIVO.Wpf.QMS.WorkBench.PQC
{
    internal class ItemOfflineTop : LineChart
    {
        /// <summary>
        /// Created in CreateSeries and refilled by GetDatas, which needs both series fields to
        /// exist before it runs.
        /// </summary>
        BarSideBySideSeries2D barSeries;
        LineSeries2D rateSeries;
        /// <summary>
        /// Takes the five items with the highest Qty, largest first, and makes one bar point and
        /// one cumulative-share point per item, keyed by item name. Every Qty must have a value,
        /// since Nullable.Value throws on null.
        /// </summary>
        private void GetDatas()
        {
            List<SeriesPoint> barPoints = new List<SeriesPoint>();
            List<SeriesPoint> ratePPoints = new List<SeriesPoint>();
            var datas = AppRuntime.Service.Resolve<RateReportController>().GetItemOfflineRate().OrderByDescending(d => d.Qty).Take(5).ToList();
            double sumQty = datas.Select(d => d.Qty.Value).Sum();

            // Running sum of quantities; dividing it by sumQty gives the cumulative share.
            // Quantities 50, 30, 20 give sumQty 100 and line points 50, 80, 100.
            double rate = 0;
            foreach (var item in datas)
            {
                string argument = item.Item.Name;
                double value = item.Qty.Value;
                double rateValue = 0;
                rate += item.Qty.Value;
                // With an all-zero set, sumQty is 0 and each point keeps 0 instead of dividing by
                // zero. The share is rounded to three decimals before scaling, so 2/3 becomes
                // 0.667 and then 66.7.
                if(sumQty!=0)
                    rateValue = Math.Round((rate / sumQty), 3) * 100;
                
                barPoints.Add(new SeriesPoint(argument, value));
                ratePPoints.Add(new SeriesPoint(argument, rateValue));
            }
            // Points are replaced, not appended, so a repeat call shows only the latest data; an
            // empty result leaves both series empty.
            barSeries.Points.Clear();
            barSeries.Points.AddRange(barPoints);
            rateSeries.Points.Clear();
            rateSeries.Points.AddRange(ratePPoints);

        }
        protected override List<Series> CreateSeries()
        {
            var simpleBarModel = new BorderlessSimpleBar2DModel();
            barSeries = new BarSideBySideSeries2D();
            barSeries.ArgumentScaleType = ScaleType.Qualitative;
            barSeries.LabelsVisibility = true;
            barSeries.DisplayName = "不良数".L10N(); ;
            barSeries.Label= new SeriesLabel();
            barSeries.Label.TextPattern = "{V}";
            barSeries.CrosshairLabelPattern = "不良数:{V}%".L10N();
            barSeries.Model = simpleBarModel;
            barSeries.Brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 83, 171, 243));

            rateSeries = new LineSeries2D();
            rateSeries.ArgumentScaleType = ScaleType.Qualitative;
            rateSeries.MarkerVisible = true;
            rateSeries.MarkerModel = new SquareMarker2DModel();

            // Indexing [0] needs _diagram to already hold a secondary Y axis when this runs; that
            // axis carries the percentage scale for the line.
            var sy = _diagram.SecondaryAxesY[0];
            rateSeries.SetValue(XYDiagram2D.SeriesAxisYProperty, sy);
            rateSeries.LabelsVisibility = true;
            rateSeries.DisplayName = "占比".L10N();
            rateSeries.CrosshairLabelPattern = "占比:{V}%".L10N();
            var label = new SeriesLabel();
            rateSeries.Label = label;
            label.TextPattern = "{V}%";

            var templates = new Common.temps();
            rateSeries.Label.ElementTemplate =  templates.seriesLabel.ElementTemplate;
            label.ConnectorVisible = false;
            MarkerSeries2D.SetAngle(label, 90);

            List<Series> s = new List<Series>();
            s.Add(barSeries);
            s.Add(rateSeries);
            return s;
        }

        /// <summary>
        /// Item names are tilted by -30 degrees, and overlapping labels may be rotated or staggered
        /// at least 5 units apart but never hidden, so every name stays on the axis.
        /// </summary>
        protected override AxisX2D CreateAxisx()
        {
            AxisX2D axisx;
            axisx = new AxisX2D();
            AxisLabel axisLabel = new AxisLabel();
            axisLabel.Angle = -30;
            axisLabel.Visible = true;
            axisx.Label = axisLabel;
            axisLabel.Padding = new Thickness(0);
            var res = new AxisLabelResolveOverlappingOptions();
            res.AllowHide = false;
            res.AllowRotate = true;
            res.AllowStagger = true;
            res.MinIndent = 5;
            axisLabel.SetValue(Axis2D.ResolveOverlappingOptionsProperty, res);
            axisx.QualitativeScaleOptions = new QualitativeScaleOptions();
            axisx.QualitativeScaleOptions.AutoGrid = false;
            return axisx;
        }

        protected override AxisY2D CreateAxisY()
        {
            AxisY2D axisy;
            axisy = new AxisY2D();
            axisy.Label = new AxisLabel();
            axisy.Label.Visible = true;
            axisy.Interlaced = false;
            axisy.Label.TextPattern = "{V}";
            return axisy;
        }

        /// <summary>
        /// The rate values already carry the factor 100, so a point of 45.7 reads as 45.7%.
        /// </summary>
        protected override List<SecondaryAxisY2D> CreateSecondarAxisY()
        {
            SecondaryAxisY2D sndAxisY = new SecondaryAxisY2D();
            sndAxisY.Label = new AxisLabel();
            sndAxisY.Label.TextPattern = "{V}%";
            sndAxisY.Label.Visible = true;

            return new List<SecondaryAxisY2D> { sndAxisY };
        }

        /// <summary>
        /// GetDatas writes into barSeries and rateSeries, so CreateSeries must have run before this
        /// or those fields are null.
        /// </summary>
        protected override CYVIVO.WorkBenchChartBase.ViewModels.BaseChartViewModel BuildDataContext()
        {
            GetDatas();
            var model = new CYVIVO.WorkBenchChartBase.ViewModels.TestChartViewModel();
            model.Title = "主要下线物料Top10";
            model.ChartAlertLevel = CYVIVO.WorkBenchChartBase.Commons.ChartAlertLevel.None;
            return model;
        }
        protected override Legend CreateLegend()
        {
            return null;
        }

        /// <summary>
        /// Builds in code a template of a red, 75%-opaque Border with 8,2 padding around a
        /// StackPanel holding one black TextBlock with the fixed text "a".
        /// </summary>
        protected DataTemplate CreateNoLableBG()
        {
            DataTemplate dataTemplate = new DataTemplate();
            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new SolidColorBrush(Colors.Red));
            border.SetValue(UIElement.OpacityProperty, 0.75);
            border.SetValue(Border.PaddingProperty, new Thickness(8, 2, 8, 2));
            FrameworkElementFactory content = new FrameworkElementFactory(typeof(StackPanel));

            FrameworkElementFactory percentValueTextBlock = new FrameworkElementFactory(typeof(TextBlock));
            percentValueTextBlock.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(Colors.Black));
            percentValueTextBlock.Text = "a";
            content.AppendChild(percentValueTextBlock);

            border.AppendChild(content);
            dataTemplate.VisualTree = border;
            return dataTemplate;
        }
    }
}
