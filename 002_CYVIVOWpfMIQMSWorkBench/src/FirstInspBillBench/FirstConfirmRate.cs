/*
 * Builds a workbench doughnut chart of daily first-inspection confirmations, split by inspection
 * status, with a centered legend below the plot. CreateSeries sets up the single series field that
 * GetDatas later fills. BuildDataContext calls GetDatas, so the series must already exist when it
 * runs. Legend entries are rebuilt by hand on each load so each marker shares its slice's colour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Charts;
using CYVIVO.Wpf;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.MI.QMS.WorkBench;
using CYVIVO.MI.QMS.WorkBench.FirstInspBillBench;
using CYVIVO;
using CYVIVO.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchChartBase.ViewModels;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;

namespace CYVIVO.Wpf.MI.QMS.WorkBench.FirstInspBillBench
{
    [ChartDefinition("关键管理事项", "每日首检确认情况", GroupName = "过程品质管控",
        Url = "pack://application:,,,/CYVIVO.Wpf.MI.QMS.WorkBench;component/Images/FirstConfirmRate.jpg",
        Module = ModuleFlag.Mi)]
    class FirstConfirmRate : PieChart
    {
        const string _groupName = "过程品质管控";
        const string _title = "每日首检确认情况";
        PieSeries2D series;

        void GetDatas()
        {
            // The loop below indexes this list by point position, so only three points get
            // colours; a fourth point would read past the end of the list.
            List<Color> colors = new List<Color> { Color.FromArgb(0xFF, Convert.ToByte("12", 16), Convert.ToByte("8B", 16), Convert.ToByte("EF", 16)),
                                                     Color.FromArgb(0xFF, Convert.ToByte("E3", 16), Convert.ToByte("30", 16), Convert.ToByte("43", 16)),
                                                     Color.FromArgb(0xFF, Convert.ToByte("9B", 16), Convert.ToByte("BB", 16), Convert.ToByte("59", 16))
                                                   };
            // Clearing first stops a repeated load from adding a second set of legend entries.
            _control.Legend.CustomItems.Clear();
            _control.Legend.BorderBrush = null;
            var firstClass = AppRuntime.Service.Resolve<FirstlnspBillReportController>().GetFirstConfirmRate();
            // Each report row is cast two ways: as StatusQualifyRateReport for the status label
            // that names the slice, and as QualifyRateReport for QualifiedQty, which becomes the
            // slice size.
            List<SeriesPoint> pie = firstClass.Select(d => new SeriesPoint { Argument = ((StatusQualifyRateReport)d).InspectionStatus.ToLabel(), Value = Convert.ToDouble(((QualifyRateReport)d).QualifiedQty) }).ToList();
            // Clearing before AddRange makes a reload replace the old points instead of stacking
            // new ones on them.
            series.Points.Clear();
            series.Points.AddRange(pie);
            int i = 0;
            foreach (SeriesPoint s in pie)
            {
                CustomLegendItem custom = new CustomLegendItem();
                _control.Legend.CustomItems.Add(custom);
                custom.Text = s.Argument;
                // The marker and the slice get the same colour, so legend entry i matches slice i.
                custom.MarkerBrush = new SolidColorBrush(colors[i]);
                s.Brush = new SolidColorBrush(colors[i]);
                i++;

            }
        }

        protected override System.Collections.Generic.List<DevExpress.Xpf.Charts.Series> CreateSeries()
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
            // Each label shows the slice's share of the total as a whole percent; values 30 and 10
            // give 75% and 25%.
            label.TextPattern = "{VP:P0}";
            PieSeries.SetLabelPosition(label, PieLabelPosition.Inside);
            return new List<Series> { series };
        }

        protected override CYVIVO.WorkBenchChartBase.ViewModels.BaseChartViewModel BuildDataContext()
        {
            // This needs CreateSeries to have run already, because GetDatas writes into the series
            // field.
            GetDatas();
            return new TestChartViewModel()
            {
                Title = _title,
                ChartAlertLevel = ChartAlertLevel.None
            };
        }

        protected override DevExpress.Xpf.Charts.Legend CreateLegend()
        {
            Legend legend = new Legend();
            legend.Visible = true;
            legend.Orientation = System.Windows.Controls.Orientation.Horizontal;
            legend.HorizontalPosition = HorizontalPosition.Center;
            // BottomOutside puts the legend under the plot area rather than over it.
            legend.VerticalPosition = VerticalPosition.BottomOutside;
            return legend;
        }
    }
}
