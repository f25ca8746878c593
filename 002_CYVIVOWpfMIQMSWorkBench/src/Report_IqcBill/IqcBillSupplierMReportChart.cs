/*
 * Shows this month's worst-ranked suppliers as horizontal bars, one per supplier. Each bar is
 * labelled by a shortened supplier name and valued as a rate percentage. The constructor rotates
 * the diagram and gives the chart a new CustomPalette. CreateSeries builds the bar series, which
 * GetDatas fills when BuildDataContext runs. The ranking order comes from the controller, only its
 * first ten entries are plotted, and the alert level is always Normal.
 */
using DevExpress.Xpf.Charts;
using Range = DevExpress.Xpf.Charts.Range;
using CYVIVO.Logging;
using CYVIVO.MI.QMS.WorkBench.Report_IqcBill;
using CYVIVO.Services;
using CYVIVO.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchChartBase.ViewModels;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.WorkBenchChartBase;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace CYVIVO.Wpf.MI.QMS.WorkBench.Report_IqcBill
{
    [ChartDefinition("关键管理事项", "本月来料质量最差供应商排名", GroupName = _groupName,
                Url = "pack://application:,,,/CYVIVO.Wpf.MI.QMS.WorkBench;component/Images/IqcBillSupplierMReportChart.jpg",
               Module = ModuleFlag.QMS)]
    public class IqcBillSupplierMReportChart : LineChart
    {
        private const string _groupName = "供应商来料";
        private const string _title = "本月来料质量最差供应商排名";
        /// <summary>
        /// Assigned in CreateSeries. If it is still null when GetDatas runs, an error is logged and
        /// nothing is plotted.
        /// </summary>
        BarSideBySideSeries2D series;
        public IqcBillSupplierMReportChart():base()
        {
            // Rotating swaps the axes, so supplier names run down the side and rates run
            // horizontally.
            _diagram.Rotated = true;
           
            CustomPalette bkPallete = new CustomPalette();
            _control.Palette = bkPallete;
            DiagramDesigner.SetToolBarTitle(this, "品质-（来料）本月来料质量最差供应商排名".L10N());
        }

        protected override BaseChartViewModel BuildDataContext()
        {
            GetDatas();
            var view = new TestChartViewModel();
            view.Title = _title;
            view.ChartAlertLevel = ChartAlertLevel.Normal;
            return view;
        }

        private void GetDatas()
        {
            SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(255, 83, 171, 243));
            var item =AppRuntime.Service.Resolve<IqcBillReportController>().GetCurrIqcBillSupplierMReport();
            //供应商名称简写
            item.ForEach(s =>
            {
                // The Supplier objects returned by the controller are changed in place. A blank
                // ShortName is replaced by Name and then cut to at most four characters, so a
                // ten-character name keeps only its first four.
                if (s.Supplier != null)
                {
                    if (s.Supplier.ShortName.IsNullOrWhiteSpace()) s.Supplier.ShortName = s.Supplier.Name;
                    if ((s.Supplier.ShortName?.Length > 4))
                        s.Supplier.ShortName = s.Supplier.ShortName.Substring(0, 4);
                }
            });

            // This check comes after the name shortening, so the names are already changed even
            // when nothing is drawn.
            if (series == null || series.Points == null)
            {
                LogManager.Logger.Error("柱形序列不能为空。".L10N());
                return;
            }
            series.Points.Clear();
            // Take(10) keeps the first ten records in controller order. A record with a null
            // Supplier gives a point with a null argument.
            var points = item.Take(10).Select(d => new SeriesPoint
            {
                Argument = d.Supplier?.ShortName,
                Brush = brush,
                Value = (double)Math.Round(d.Rate, 3) * 100
            }).ToList();
            series.Points.AddRange(points);
            if(points.Count>0)
            {
                // Bar width grows with the number of bars and is capped at 0.7: 3 bars give 0.3,
                // while 7 or more give 0.7.
                series.BarWidth = points.Count * 1.0 / 10;
                series.BarWidth = Math.Min(0.7,series.BarWidth);
                double min = points.Min(p => Convert.ToDouble(p.Value));
                double max = points.Max(p => Convert.ToDouble(p.Value));
                // Uses the same 10% padding and clamping as the batch pass rate chart. With no
                // points, the axis range is left as it was.
                min -= (max - min) * 0.1;
                max += (max - min) * 0.1;
                min = min < 0 ? 0 : min;
                max = max - min > 100 ? min + 100 : max;
                _diagram.AxisY.VisualRange = new Range() { MaxValue = max, MinValue = min };
                _diagram.AxisY.WholeRange = new Range { MaxValue = max, MinValue = min };
            }
        }

        protected override List<Series> CreateSeries()
        {
            series = new BarSideBySideSeries2D();
            series.LabelsVisibility = true;
            var model = new BorderlessSimpleBar2DModel();
            series.Model = model;
            series.Model = new ReportChartTemplate().SideSeriesLabel.Model;
            series.CrosshairLabelPattern = "{A}:{V}%";
            series.LabelsVisibility = true;
            series.ShowInLegend = true;
            series.ArgumentScaleType = ScaleType.Qualitative;
            var label = new SeriesLabel();
            series.Label = label;
            label.ConnectorVisible = false;
            label.ElementTemplate = new ReportChartTemplate
                ().LineSeriesLabel.ElementTemplate;
            label.TextPattern = "{V}%";
            // Value labels sit outside the end of each bar, which is where the values are read,
            // since CreateAxisY hides the value axis.
            label.SetValue(BarSideBySideSeries2D.LabelPositionProperty, Bar2DLabelPosition.Outside);
            return new List<Series>() { series };
        }

        protected override AxisX2D CreateAxisx()
        {
            AxisX2D axis = new AxisX2D();
            AxisLabel label = new AxisLabel();
            axis.Label = label;
            axis.Label.Visible = true;
            axis.GridLinesVisible = false;
            label.Padding = new System.Windows.Thickness
                (0, 0, 0, 0);
            AxisLabelResolveOverlappingOptions a = new AxisLabelResolveOverlappingOptions();
            a.AllowHide = false;
            a.AllowRotate = true;
            a.AllowStagger = true;
            a.MinIndent = 5;
            label.SetValue(Axis2D.ResolveOverlappingOptionsProperty, a);

            axis.QualitativeScaleOptions = new QualitativeScaleOptions();
            axis.QualitativeScaleOptions.AutoGrid = false;
            return axis;
        }

        protected override AxisY2D CreateAxisY()
        {
            AxisY2D axis = new AxisY2D();
          
            AxisLabel label = new AxisLabel();
            axis.Label = label;
            axis.GridLinesMinorVisible = false;
            // The value axis is hidden, but GetDatas still sets its range, which controls how long
            // the bars are drawn.
            axis.Visible = false;
            axis.GridLinesVisible = false;
            axis.Interlaced = false;
            label.TextPattern = "{V}%";
            return axis;
        }
    }
}
