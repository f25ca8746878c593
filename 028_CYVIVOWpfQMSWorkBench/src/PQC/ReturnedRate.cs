/*
 * Renders a two-axis DevExpress chart of monthly customer-complaint batch returns. Bars show the
 * batch total on the primary Y axis, and a line shows the return rate as a percentage on the first
 * secondary Y axis. The Create overrides build the series, axes and legend. CreateSeries reads
 * _diagram.SecondaryAxesY[0], so it relies on the secondary axis having been added first.
 * BuildDataContext calls GetDatas, which fills both series and fits each Y range to its points,
 * then returns the titled view model.
 */
using DevExpress.Xpf.Charts;
using Range = DevExpress.Xpf.Charts.Range;
using CYVIVO.QMS.WorkBench.Common;
using CYVIVO.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchChartBase.ViewModels;
using CYVIVO.WorkBenchCommon.Workbench.KPI;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CYVIVO.Wpf.QMS.WorkBench.PQC
{
    /// <summary>
    /// 客诉批退率图表
    /// </summary>
    [Quota("品质类", "客诉批退率")]
    [ChartDefinition("关键指标", "客诉批退率", Module = ModuleFlag.QMS, GroupName = "品质类", Url = "pack://application:,,,/CYVIVO.Wpf.QMS.WorkBench;component/Images/ReturnedRate.jpg")]
    class ReturnedRate : LineChart
    {
        /// <summary>
        /// Created in CreateSeries and refilled by GetDatas; both are null until CreateSeries has
        /// run.
        /// </summary>
        BarSideBySideSeries2D barSeries;
        LineSeries2D rateSeries;

        #region 获取数据
        /// <summary>
        /// Rows are sorted by Month so the qualitative X axis lists months in ascending order;
        /// month 3 is labelled "3月".
        /// </summary>
        private void GetDatas()
        {


            List<SeriesPoint> barDatas = new List<SeriesPoint>();
            List<SeriesPoint> rateDatas = new List<SeriesPoint>();
            var datas = AppRuntime.Service.Resolve<RateReportController>().GetReturnedRate().OrderBy(d => d.Month).ToList();

            foreach (var data in datas)
            {
                var month = data.Month.ToString() + "月";
                barDatas.Add(new SeriesPoint(month, data.Total.Value));
                // Rate is a fraction shown as a percent with one decimal: 0.0456 becomes 4.6.
                rateDatas.Add(new SeriesPoint(month, Math.Round(data.Rate.Value * 100, 1)));
            }

            // Clearing before AddRange makes repeated calls replace the points rather than append
            // them.
            barSeries.Points.Clear();
            barSeries.Points.AddRange(barDatas);

            rateSeries.Points.Clear();
            rateSeries.Points.AddRange(rateDatas);

            // With no rows the axis ranges keep their previous values, because Min and Max need at
            // least one point.
            if (barDatas.Count > 0)
            {
                #region 左侧Y值设定
                var minY = barDatas.Min(d => Convert.ToDouble(d.Value));
                var maxY = barDatas.Max(d => Convert.ToDouble(d.Value));

                // The lower bound is pushed down by a tenth of the spread so the shortest bar
                // keeps visible height. Totals 20..80 give 20 - 6 = 14.
                minY = minY - (maxY - minY) * 0.1;

                // The padded floor is rounded to a whole number for the count axis; 14.4 becomes
                // 14.
                minY = Math.Round(minY, 0);

                // With a zero spread the bars start from zero so the range keeps a height.
                if (minY >= maxY)
                {
                    minY = 0;
                    // All totals equal to 50 give minY = maxY = 50, so the range becomes 0..50; a
                    // single total of 0 gives 0..1.
                    maxY = Math.Max(maxY, 1);
                }

                // VisualRange and WholeRange get the same bounds, so the visible span equals the
                // full range.
                _diagram.AxisY.VisualRange = new Range() { MaxValue = maxY, MinValue = minY };

                _diagram.AxisY.WholeRange = new Range() { MaxValue = maxY, MinValue = minY };


                #endregion

                #region 右侧Y值设定

                var minYY = rateDatas.Min(d => Convert.ToDouble(d.Value));
                var maxYY = rateDatas.Max(d => Convert.ToDouble(d.Value));

                // Same tenth-of-spread padding as the bars; rates 2.0..12.0 give a floor of 1.0.
                minYY = minYY - (maxYY - minYY) * 0.1;

                // One decimal matches the precision of the rate points.
                minYY = Math.Round(minYY, 1);

                // A zero spread, such as every month at 3.5, yields the range 0..3.5.
                if (minYY >= maxYY)
                {
                    minYY = 0;
                    maxYY = Math.Max(maxYY, 1);
                }

                // Index 0 is the secondary axis that CreateSeries attaches the line series to.
                _diagram.SecondaryAxesY[0].VisualRange = new Range() { MaxValue = maxYY, MinValue = minYY };

                _diagram.SecondaryAxesY[0].WholeRange = new Range() { MaxValue = maxYY, MinValue = minYY };

                #endregion


            }

        }
        #endregion

        #region 设置每个series

        //柱状图无label
        protected System.Windows.DataTemplate CreateNoLableBG()
        {
            // The visual tree is a semi-transparent red Border holding a StackPanel with one black
            // TextBlock of fixed text.
            DataTemplate dataTemplate = new DataTemplate();
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new SolidColorBrush(Colors.Red));
            border.SetValue(Border.OpacityProperty, 0.75);
            border.SetValue(Border.PaddingProperty, new Thickness(8, 2, 8, 2));
            var sp = new FrameworkElementFactory(typeof(StackPanel));
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush(Colors.Black));
            text.Text = "a";
            sp.AppendChild(text);
            border.AppendChild(sp);
            dataTemplate.VisualTree = border;
            return dataTemplate;
        }

        /// <summary>
        /// Both series use a qualitative argument scale, so bars and line share the month strings
        /// as category labels.
        /// </summary>
        protected override List<Series> CreateSeries()
        {
            var sbsModel = new BorderlessSimpleBar2DModel();
            barSeries = new BarSideBySideSeries2D();
            barSeries.ArgumentScaleType = ScaleType.Qualitative;
            barSeries.LabelsVisibility = true;
            barSeries.DisplayName = "批次数";
            barSeries.Label = new SeriesLabel();
            barSeries.Label.TextPattern = "{V}";
            barSeries.CrosshairLabelPattern = "批次数:{V}%";
            barSeries.Model = sbsModel;
            barSeries.Brush = new SolidColorBrush(Color.FromArgb(255, 83, 171, 243));
            // Label templates come from a new temps instance on each call: seriesLabel3 for bars
            // and seriesLabel for the rate line.
            barSeries.Label.ElementTemplate = new CYVIVO.Wpf.QMS.WorkBench.Common.temps().seriesLabel3.ElementTemplate;

            #region RatesSeries
            rateSeries = new LineSeries2D();
            rateSeries.ArgumentScaleType = ScaleType.Qualitative;
            rateSeries.MarkerVisible = true;
            rateSeries.MarkerModel = new SquareMarker2DModel();

            var dd = _diagram.SecondaryAxesY[0];
            // Putting the line on the secondary axis keeps the percentages off the batch-count
            // scale.
            rateSeries.SetValue(XYDiagram2D.SeriesAxisYProperty, dd);

            rateSeries.LabelsVisibility = true;
            rateSeries.DisplayName = "批退率";
            rateSeries.CrosshairLabelPattern = "批退率:{V}%";
            var labelRate = new SeriesLabel();
            rateSeries.Label = labelRate;
            labelRate.TextPattern = "{V}%";
            labelRate.ElementTemplate = new CYVIVO.Wpf.QMS.WorkBench.Common.temps().seriesLabel.ElementTemplate;

            labelRate.ConnectorVisible = false;
            // The label angle is set to 90 degrees, and the connector line to the marker is
            // hidden.
            MarkerSeries2D.SetAngle(labelRate, 90);
            #endregion

            return new List<Series>() { barSeries, rateSeries };
        }

        #endregion

        #region 设置X轴
        /// <summary>
        /// Overlapping month labels may be rotated or staggered but never hidden, so every month
        /// keeps its label; AutoGrid is turned off for the category scale.
        /// </summary>
        protected override AxisX2D CreateAxisx()
        {
            var axisX = new AxisX2D();
            var label = new AxisLabel();
            label.Angle = 0;//设置为0，水平显示Label
            label.Visible = true;
            axisX.Label = label;
            label.Padding = new Thickness(0, 0, 0, 0);

            var rOption = new AxisLabelResolveOverlappingOptions();
            rOption.AllowHide = false;//不允许扣除
            rOption.AllowRotate = true;//允许旋转
            rOption.AllowStagger = true;//允许交错
            rOption.MinIndent = 5;
            label.SetValue(Axis2D.ResolveOverlappingOptionsProperty, rOption);//使用resolve配置属性

            axisX.QualitativeScaleOptions = new QualitativeScaleOptions();
            axisX.QualitativeScaleOptions.AutoGrid = false;
            return axisX;
        }
        #endregion

        #region 设置左Y轴
        /// <summary>
        /// Plain value labels with no interlaced bands for the batch counts.
        /// </summary>
        protected override AxisY2D CreateAxisY()
        {
            var axisY = new AxisY2D();
            axisY.Label = new AxisLabel();
            axisY.Label.Visible = true;
            axisY.Interlaced = false;
            axisY.Label.TextPattern = "{V}";
            return axisY;
        }

        #endregion

        #region 设置右Y轴
        /// <summary>
        /// Returns exactly one axis, the entry that index 0 refers to in CreateSeries and GetDatas.
        /// </summary>
        protected override List<SecondaryAxisY2D> CreateSecondarAxisY()
        {
            var axisYY = new SecondaryAxisY2D();
            axisYY.Label = new AxisLabel();
            axisYY.Label.TextPattern = "{V}%";
            axisYY.Label.Visible = true;
            return new List<SecondaryAxisY2D> { axisYY };
        }

        #endregion

        #region 打开信息弹窗构建DataContext
        /// <summary>
        /// GetDatas runs on every build, so each build reloads the figures from
        /// RateReportController.
        /// </summary>
        protected override BaseChartViewModel BuildDataContext()
        {

            GetDatas();

            var chartViewModel = new TestChartViewModel
            {
                Title = "客诉批退率",
                ChartAlertLevel = ChartAlertLevel.Normal,
            };
            return chartViewModel;
        }

        #endregion

        #region 创建图例
        /// <summary>
        /// Shown horizontally above the plot at the right, with no border brush and no background.
        /// </summary>
        protected override Legend CreateLegend()
        {
            var legend = new Legend();
            legend.Visible = true;
            legend.BorderBrush = null;
            legend.Background = null;
            legend.Padding = new Thickness(0, -2, 0, 0);
            legend.Margin = new Thickness(-20, -6.8, -10, -15);//Title上下左右边距，为负数向相反方向偏移，调整相对图像位置，绝对大小
            legend.VerticalPosition = VerticalPosition.TopOutside;
            legend.Orientation = Orientation.Horizontal;
            legend.HorizontalPosition = HorizontalPosition.Right;
            return legend;
        }

        #endregion
    }
}
