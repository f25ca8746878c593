/*
 * Code-behind for a Grid that builds a top-five offline-item chart directly on its diagram element
 * once the Grid has loaded. It adds the X, Y and secondary Y axes, then a quantity bar series and
 * a cumulative-percentage line series, and finally fills both from RateReportController.
 */
using DevExpress.Xpf.Charts;
using CYVIVO.QMS.WorkBench.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace CYVIVO.Wpf.QMS.WorkBench.PQC
{
    /// <summary>
    /// ItemOfflineTop2.xaml 的交互逻辑
    /// </summary>
    public partial class ItemOfflineTop2 : Grid
    {
        /// <summary>
        /// Both series stay null until CreateSeries runs from Grid_Loaded; GetDatas depends on
        /// them.
        /// </summary>
        BarSideBySideSeries2D barSeries;
        LineSeries2D rateSeries;
        public ItemOfflineTop2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order matters: CreateSeries reads SecondaryAxesY[0], so CreateSecondarAxisY must
        /// come first, and GetDatas fills the series, so it must come after CreateSeries.
        /// </summary>
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            CreateAxisx();
            CreateAxisY();
            CreateSecondarAxisY();
            CreateSeries();
            GetDatas();
        }

        private void CreateSeries()
        {
            var simpleBarModel = new BorderlessSimpleBar2DModel();
            barSeries = new BarSideBySideSeries2D();
            barSeries.ArgumentScaleType = ScaleType.Qualitative;
            barSeries.LabelsVisibility = true;
            barSeries.DisplayName = "不良数".L10N(); ;
            barSeries.Label = new SeriesLabel();
            barSeries.Label.TextPattern = "{V}";
            // Only the series name passes through L10N; the ":{V}%" suffix is appended afterwards.
            barSeries.CrosshairLabelPattern = "不良数".L10N() + ":{V}%";
            barSeries.Model = simpleBarModel;
            barSeries.Brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 83, 171, 243));

            rateSeries = new LineSeries2D();
            rateSeries.ArgumentScaleType = ScaleType.Qualitative;
            rateSeries.MarkerVisible = true;
            rateSeries.MarkerModel = new SquareMarker2DModel();

            // The first secondary Y axis, added by CreateSecondarAxisY, gives the line its
            // percentage scale.
            var sy = diagram.SecondaryAxesY[0];
            rateSeries.SetValue(XYDiagram2D.SeriesAxisYProperty, sy);
            rateSeries.LabelsVisibility = true;
            rateSeries.DisplayName = "占比".L10N();
            rateSeries.CrosshairLabelPattern = "占比".L10N() + ":{V}%";
            var label = new SeriesLabel();
            rateSeries.Label = label;
            label.TextPattern = "{V}%";

            rateSeries.Label = label;





            var templates = new Common.temps();
            rateSeries.Label.ElementTemplate =  templates.seriesLabel.ElementTemplate;
            rateSeries.Label.ConnectorVisible = false;

            diagram.Series.Add(barSeries);
            diagram.Series.Add(rateSeries);
        }

        /// <summary>
        /// Item-name axis: labels are tilted by -30 degrees, and overlapping labels may be rotated
        /// or staggered at least 5 units apart but are never hidden.
        /// </summary>
        private void CreateAxisx()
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
            diagram.AxisX = axisx;
        }
        private void CreateAxisY()
        {
            AxisY2D axisy;
            axisy = new AxisY2D();
            axisy.Label = new AxisLabel();
            axisy.Label.Visible = true;
            axisy.Label.TextPattern = "{V}";
            diagram.AxisY = axisy;
            axisy.Interlaced = false;
        }
        /// <summary>
        /// Rate values are already multiplied by 100, so a point of 80 reads as 80%.
        /// </summary>
        private void CreateSecondarAxisY()
        {
            SecondaryAxisY2D sndAxisY = new SecondaryAxisY2D();
            sndAxisY.Label = new AxisLabel();
            sndAxisY.Label.TextPattern = "{V}%";
            sndAxisY.Label.Visible = true;

            diagram.SecondaryAxesY.Add(sndAxisY);
        }

        /// <summary>
        /// Takes the five largest Qty entries in descending order and plots each item's quantity
        /// plus the running share of the total. Quantities 50, 30, 20 give line points 50, 80, 100.
        /// An empty set leaves both series empty, an all-zero set gives zero shares, and the Clear
        /// calls make a repeat run replace points rather than add to them.
        /// </summary>
        private void GetDatas()
        {
            List<SeriesPoint> barPoints = new List<SeriesPoint>();
            List<SeriesPoint> ratePPoints = new List<SeriesPoint>();
            var datas = AppRuntime.Service.Resolve<RateReportController>().GetItemOfflineRate().OrderByDescending(d => d.Qty).Take(5).ToList();
            double sumQty = datas.Select(d => d.Qty.Value).Sum();

            double rate = 0;
            foreach (var item in datas)
            {
                string argument = item.Item.Name;
                double value = item.Qty.Value;
                double rateValue = 0;
                rate += item.Qty.Value;
                // Rounding to three decimals before multiplying by 100 keeps one decimal place:
                // 2/3 becomes 0.667 and then 66.7.
                if (sumQty != 0)
                    rateValue = Math.Round((rate / sumQty), 3) * 100;

                barPoints.Add(new SeriesPoint(argument, value));
                ratePPoints.Add(new SeriesPoint(argument, rateValue));
            }
            barSeries.Points.Clear();
            barSeries.Points.AddRange(barPoints);
            rateSeries.Points.Clear();
            rateSeries.Points.AddRange(ratePPoints);

        }
    }
}
