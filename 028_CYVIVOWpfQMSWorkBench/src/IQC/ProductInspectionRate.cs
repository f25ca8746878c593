/*
 * A doughnut chart of daily finished-product inspection progress, registered with the chart
 * catalogue under the FQC module by its attribute. CreateSeries builds the single PieSeries2D and
 * keeps it in the series field. BuildDataContext calls GetDatas, which fetches the rate figures,
 * replaces the series points and rebuilds the custom legend. It then returns a view model with the
 * title and a Normal alert level. GetDatas reads the series field, so it relies on CreateSeries
 * having run first.
 */
using System;
using System.Collections.Generic;
using CYVIVO.WorkBenchChartBase.Commons;
using DevExpress.Xpf.Charts;
using System.Windows.Media;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;
using CYVIVO.Wpf.QMS.WorkBench.Common;
using CYVIVO.WorkBenchChartBase.ViewModels;
using CYVIVO.QMS.WorkBench.Common;
using DevExpress.Xpf.Core;
using CYVIVO.Services;
using CYVIVO.Configuration;




namespace CYVIVO.Wpf.QMS.WorkBench.IQC
{
    [ChartDefinitionAttribute("关键管理事项", "每日成品检验进度", GroupName = "成品品质", Url = "pack://application:,,,/CYVIVO.Wpf.QMS.WorkBench;component/Images/ProductInspectionRate.jpg", Module = ModuleFlag.FQC)]
    class ProductInspectionRate : PieChart
    {
        /// <summary>
        /// Set only by CreateSeries and shared with GetDatas; it stays null until CreateSeries
        /// runs.
        /// </summary>
        private PieSeries2D series;

        private void GetDatas()
        {
            // Two opaque colours built from hex pairs: index 0 is used for inspected and index 1
            // for not inspected, in both the slices and the legend.
            List<System.Windows.Media.Color> dxColors = new List<System.Windows.Media.Color>();
            UInt16 val8 = Convert.ToUInt16("12", 16);
            UInt16 val9 = Convert.ToUInt16("8B", 16);
            UInt16 val10 = Convert.ToUInt16("EF", 16);
            UInt16 val17 = Convert.ToUInt16("E3", 16);
            UInt16 val18 = Convert.ToUInt16("30", 16);
            UInt16 val19 = Convert.ToUInt16("43", 16);
            dxColors.Add(System.Windows.Media.Color.FromArgb(byte.MaxValue, (byte)val8, (byte)val9, (byte)val10));
            dxColors.Add(System.Windows.Media.Color.FromArgb(byte.MaxValue, (byte)val17, (byte)val18, (byte)val19));
            // The custom legend items are cleared first, so calling GetDatas again does not add a
            // second set.
            _control.Legend.CustomItems.Clear();
            _control.Legend.BorderBrush = null;
            // Only indices 2 (not inspected) and 1 (inspected) are read, so the returned list
            // needs at least three entries or the indexing throws.
            var datas = ClientRuntime.Service.Resolve<RateReportController>().GetInspectionRate(RateReportType.成品检验进度);
            List<SeriesPoint> seriesPoints = new List<SeriesPoint>()
            {
          new SeriesPoint
          {
              Argument = "未检验".L10N(),
              Value = datas[2],
              Brush = new SolidColorBrush(dxColors[1])
          },
          new SeriesPoint
          {
              Argument = "已检验".L10N(),
              Value = datas[1],
              Brush = new SolidColorBrush(dxColors[0])
          }
            };
            // Points are replaced rather than appended, so each data build shows only the latest
            // figures.
            series.Points.Clear();
            series.Points.AddRange(seriesPoints);
            // The legend is built from the same points, so each entry's text and marker match its
            // slice.
            foreach (var item in seriesPoints)
            {
                var legendItem = new CustomLegendItem();
                _control.Legend.CustomItems.Add(legendItem);
                legendItem.Text = item.Argument;
                legendItem.MarkerBrush = item.Brush;
            }
        }

        protected override List<Series> CreateSeries()
        {
            series = new PieSeries2D();
            // A 90-degree rotation sets where the first slice starts, and a 50% hole turns the pie
            // into a doughnut.
            series.Rotation = 90;
            series.HoleRadiusPercent = 50;
            var label1 = new SeriesLabel();
            label1.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
            series.Label = label1;
            series.LabelsVisibility = true;
            // The label takes its element template from the seriesLabel2 of a new temps instance.
            series.Label.ElementTemplate = new temps().seriesLabel2.ElementTemplate;
            series.Label.ConnectorVisible = false;
            // VP:P0 shows each slice as a whole-number percent of the total; for example, 30
            // inspected and 10 not inspected give 75% and 25%.
            label1.TextPattern = "{VP:P0}";
            PieSeries.SetLabelPosition(label1, PieLabelPosition.Inside);
            return new List<Series>() { series };
        }
        protected override BaseChartViewModel BuildDataContext()
        {
            // The data is loaded here, while the view model is built, so each rebuild of the data
            // context fetches fresh rates.
            GetDatas();
            TestChartViewModel testChartViewModel = new TestChartViewModel();
            testChartViewModel.Title = "每日成品检验进度";
            testChartViewModel.ChartAlertLevel = ChartAlertLevel.Normal;
            return testChartViewModel;
        }
        /// <summary>
        /// A horizontal legend centred below the chart area.
        /// </summary>
        protected override Legend CreateLegend()
        {
            Legend legend = new Legend();
            legend.Visible = true;
            legend.Orientation = System.Windows.Controls.Orientation.Horizontal;
            legend.HorizontalPosition = HorizontalPosition.Center;
            legend.VerticalPosition = VerticalPosition.BottomOutside;
            return legend;
        }
    }
}
