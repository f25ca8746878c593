/*
 * Fills a doughnut chart with one slice per processing mode returned by GetFailModeRate, each
 * slice sized by its QualifiedQty, and builds a matching custom legend by hand. CreateSeries
 * creates the pie series and sets up its labels. BuildDataContext then calls GetDatas, which fills
 * that series and the legend, so the series field must already exist when the data context is
 * built. The returned view model carries only the title and a fixed Normal alert level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DevExpress.Xpf.Charts;
using CYVIVO.MI.QMS.WorkBench.Report_IqcBill;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchChartBase.ViewModels;

namespace CYVIVO.Wpf.MI.QMS.WorkBench.Report_IqcBill
{
    [ChartDefinition("关键管理事项", "本月来料不合格处理情况", GroupName = "供应商来料", Url = "pack://application:,,,/CYVIVO.Wpf.MI.QMS.WorkBench;component/Images/IqcBillProcessReportChart.jpg", Module = ModuleFlag.QMS)]
    class IqcFailModeRate : PieChart
    {
        PieSeries2D series;
        const string _groupName = "供应商来料";
        const string _title = "本月来料不合格处理情况";
        public IqcFailModeRate()
        {
            DiagramDesigner.SetToolBarTitle(this, ("品质-（来料）本月来料不合格处理情况").L10N());
        }


        private void GetDatas()
        {
            // Colors are assigned by position, one per slice. The list has five entries; with more
            // processing modes the colors repeat.
            var colors = new List<Color>();
            colors.Add(Color.FromArgb(255, Convert.ToByte("12", 16), Convert.ToByte("8B", 16), Convert.ToByte("EF", 16)));
            colors.Add(Color.FromArgb(255, Convert.ToByte("FF", 16), Convert.ToByte("72", 16), Convert.ToByte("00", 16)));
            colors.Add(Color.FromArgb(255, Convert.ToByte("6A", 16), Convert.ToByte("12", 16), Convert.ToByte("EF", 16)));
            colors.Add(Color.FromArgb(255, Convert.ToByte("5D", 16), Convert.ToByte("B7", 16), Convert.ToByte("5B", 16)));
            colors.Add(Color.FromArgb(255, Convert.ToByte("9B", 16), Convert.ToByte("BB", 16), Convert.ToByte("59", 16)));

            // The custom legend entries are cleared before they are rebuilt, so reloading the data
            // does not stack duplicate entries.
            _control.Legend.CustomItems.Clear();
            _control.Legend.BorderBrush = null;//边框

            var source = AppRuntime.Service.Resolve<IqcBillReportController>().GetFailModeRate().ToList();
            // ToLabel gives the display text of the mode. That text becomes the slice argument and
            // is reused below as the legend entry text.
            var points = source.Select(d => new SeriesPoint()
            {
                Argument = d.ProcessMode.ToLabel(),
                Value = Convert.ToDouble(d.QualifiedQty)
            }).ToList();
            // Existing points are cleared first, so each load replaces the slices instead of
            // appending to them.
            series.Points.Clear();
            series.Points.AddRange(points);

            //生成
            var count = 0;
            foreach (var p in points)
            {
                var item = new CustomLegendItem();
                _control.Legend.CustomItems.Add(item);

                item.Text = p.Argument;

                // The slice and its legend marker take the same color index, so each legend entry
                // matches its slice. The sixth point (count 5) wraps back to index 0.
                item.MarkerBrush = new SolidColorBrush(colors[count % colors.Count]);
                p.Brush = new SolidColorBrush(colors[count % colors.Count]);
                count++;
            }

        }

        protected override List<Series> CreateSeries()
        {
            // Rotation 270 sets where the first slice starts, and slices are laid out
            // counterclockwise from there. A 50% hole turns the pie into a doughnut.
            series = new PieSeries2D()
            {
                Rotation = 270d,
                SweepDirection = PieSweepDirection.Counterclockwise,
                HoleRadiusPercent = 50d,
                Label = new SeriesLabel() { Foreground = new SolidColorBrush(Colors.White) },
                LabelsVisibility = true,
            };
            series.Label.ElementTemplate = new ReportChartTemplate().LineSeriesLabel2.ElementTemplate;
            series.Label.ConnectorVisible = false;


            // Labels sit outside the slices with no connector lines. "{VP:P1}" prints each slice's
            // share of the total as a percent with one decimal, e.g. counts 3 and 1 give 75.0% and
            // 25.0%.
            PieSeries.SetLabelPosition(series.Label, PieLabelPosition.Outside);
            series.Label.TextPattern = "{VP:P1}";

            return new List<Series> { this.series };
        }

        protected override BaseChartViewModel BuildDataContext()
        {
            GetDatas();
            BaseChartViewModel mdl = new TestChartViewModel();
            mdl.Title = _title;
            mdl.ChartAlertLevel = ChartAlertLevel.Normal;
            return mdl;
        }
        protected override Legend CreateLegend()
        {
            // The legend lays out its entries in one horizontal row, centred below the plot area.
            Legend draw = new Legend();
            draw.Visible = true;
            draw.Orientation = System.Windows.Controls.Orientation.Horizontal;

            draw.HorizontalPosition = HorizontalPosition.Center;

            draw.VerticalPosition = VerticalPosition.BottomOutside;

            return draw;
        }
    }
}
