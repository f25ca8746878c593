/*
 * Draws a donut chart of this month's finished-goods nonconformance handling, with one slice per
 * handling mode sized by its qualified quantity. CreateSeries builds the single PieSeries2D and
 * keeps it in a field. BuildDataContext then calls GetDatas, which refills that series and the
 * legend's custom items from ShippingInspBillReportController, so the series and the control's
 * legend must exist before the data context is built. The view model it returns carries only the
 * fixed title and a Normal alert level.
 */
using DevExpress.Xpf.Charts;
using CYVIVO.MI.QMS.WorkBench.Report_ShippingInspBill;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchChartBase.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace CYVIVO.Wpf.MI.QMS.WorkBench.Report_ShippingInspBill
{
    [ChartDefinition("关键管理事项", "本月成品不合格处理情况", GroupName = _GroupName, Url = "pack://application:,,,/CYVIVO.Wpf.MI.QMS.WorkBench;component/Images/InspBillProcessReportChart.jpg", Module = ModuleFlag.RapidReport)]
    class IqcFailModeRate : PieChart
    {
        private const string _GroupName = "成品品质";
        private const string _Title = "本月成品不合格处理情况";

        /// <summary>
        /// Set by CreateSeries and reused by GetDatas; null before CreateSeries runs.
        /// </summary>
        private PieSeries2D series;

        public IqcFailModeRate()
        {
            DiagramDesigner.SetToolBarTitle(this, "品质-（成品）本月成品不合格处理情况".L10N());
        }
        private void GetDatas()
        {

            // Slice colours are assigned in point order. With more than five handling modes,
            // the colours repeat.
            List<Color> colors = new List<Color>();
            colors.Add(System.Windows.Media.Color.FromArgb(255, Convert.ToByte("12", 16), Convert.ToByte("8B", 16), Convert.ToByte("EF", 16)));
            colors.Add(System.Windows.Media.Color.FromArgb(255, Convert.ToByte("FF", 16), Convert.ToByte("72", 16), Convert.ToByte("00", 16)));
            colors.Add(System.Windows.Media.Color.FromArgb(255, Convert.ToByte("6A", 16), Convert.ToByte("12", 16), Convert.ToByte("EF", 16)));
            colors.Add(System.Windows.Media.Color.FromArgb(255, Convert.ToByte("5D", 16), Convert.ToByte("B7", 16), Convert.ToByte("5B", 16)));
            colors.Add(System.Windows.Media.Color.FromArgb(255, Convert.ToByte("9B", 16), Convert.ToByte("BB", 16), Convert.ToByte("59", 16)));

            // Clearing first means a rebuild replaces the legend entries instead of appending a
            // second set.
            _control.Legend.CustomItems.Clear();
            _control.Legend.BorderBrush = null;
            var datas = AppRuntime.Service.Resolve<ShippingInspBillReportController>().GetFailModeRate().ToList();

            var seriesPoints = datas.Select(d => new SeriesPoint()
            {
                Argument = d.ProcessMode.ToLabel(),
                Value = Convert.ToDouble(d.QualifiedQty)
            }).ToList();

            // Points are likewise replaced, not accumulated, on every call.
            series.Points.Clear();
            series.Points.AddRange(seriesPoints);

            int i = 0;
            foreach(var seriesPoint in seriesPoints)
            {
                CustomLegendItem legendItem = new CustomLegendItem();
                _control.Legend.CustomItems.Add(legendItem);
                legendItem.Text = seriesPoint.Argument;
                // The legend marker and the slice take the same index into colors, so each legend
                // entry matches its slice.
                legendItem.MarkerBrush = new SolidColorBrush(colors[i % colors.Count]);
                seriesPoint.Brush = new SolidColorBrush(colors[i % colors.Count]);
                i++;
            }

        }

        protected override List<Series> CreateSeries()
        {
            series = new PieSeries2D();
            series.Rotation = 270;
            series.SweepDirection = PieSweepDirection.Clockwise;
            // A 50 percent hole turns the pie into a ring.
            series.HoleRadiusPercent = 50;

            SeriesLabel label = new SeriesLabel();
            label.Foreground = new SolidColorBrush(Colors.White);
            series.Label = label;
            series.LabelsVisibility = true;
            series.Label.ElementTemplate = new ReportChartTemplate().LineSeriesLabel2.ElementTemplate;
            series.Label.ConnectorVisible = false;
            PieSeries.SetLabelPosition(label, PieLabelPosition.Outside);
            // Labels show each slice's share of the total with one decimal: quantities 30 and 90
            // read 25.0% and 75.0%.
            label.TextPattern = "{VP:P1}";

            return new List<Series> { series };
        }

        protected override BaseChartViewModel BuildDataContext()
        {
            GetDatas();

            var viewModel = new TestChartViewModel();

            viewModel.Title = _Title;
            // The alert level is always Normal, whatever the data.
            viewModel.ChartAlertLevel = ChartAlertLevel.Normal;

            return viewModel;
        }

        protected override Legend CreateLegend()
        {
            Legend legend = new Legend();
            legend.Visible = true;
            legend.Orientation = System.Windows.Controls.Orientation.Horizontal;
            // Centred horizontally, below and outside the plot area.
            legend.HorizontalPosition = HorizontalPosition.Center;
            legend.VerticalPosition = VerticalPosition.BottomOutside;

            return legend;
        }

    }
}
