/*
 * Shows the suppliers with the highest item offline rates as horizontal percentage bars in a
 * LineChart subclass. CreateAxisx, CreateAxisY and CreateSeries build the chart parts, and the
 * single bar series is kept in a field. BuildDataContext calls GetDatas, which fetches supplier
 * rows from RateReportController, computes each rate, keeps the five highest, fills the series and
 * fixes the Y range. GetDatas reads the series field, so CreateSeries has to run before
 * BuildDataContext.
 */
using DevExpress.Xpf.Charts;
using Range = DevExpress.Xpf.Charts.Range;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;
using CYVIVO.QMS.WorkBench.Common;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CYVIVO.WorkBenchChartBase.ViewModels;
using CYVIVO.WorkBenchChartBase.Commons;

namespace CYVIVO.Wpf.QMS.WorkBench.PQC
{
    class ItemOfflineSupplierRate : LineChart
    {
        /// <summary>
        /// Assigned by CreateSeries so GetDatas can replace its points; it is null until
        /// CreateSeries runs.
        /// </summary>
        BarSideBySideSeries2D series;

        public ItemOfflineSupplierRate()
        {
            // Rotating the diagram draws the bars horizontally, with the supplier names along the
            // vertical side.
            _diagram.Rotated = true;
        }

        void GetDatas()
        {
            // Rows are changed in place. A blank short name falls back to the full name, and the
            // result is cut to four characters to keep the bar labels short.
            List<PrepareDataForItemOfflineRateReport> datas = AppRuntime.Service.Resolve<RateReportController>().GetSupplierItemOfflineRate();
            datas.ForEach(s =>
            {
                if (string.IsNullOrWhiteSpace(s.Supplier.ShortName))
                    s.Supplier.ShortName = s.Supplier.Name;
                if (s.Supplier.ShortName.Length > 4)
                    s.Supplier.ShortName = s.Supplier.ShortName.Substring(0, 4);
                // A zero total gives a rate of 0 instead of dividing by zero. Otherwise the rate
                // is a percentage rounded to one decimal, e.g. Qty 3 and Total 40 give 7.5.
                // Multiplying by 1.0 keeps the division from being integer division.
                s.Rate = Math.Round(s.Total.Value == 0 ? 0 : (s.Qty.Value * 1.0 / s.Total.Value * 100), 1);
            });
            datas = datas.OrderBy(s => s.Rate).ToList();

            List<SeriesPoint> seriesPoints = datas.Select(d => new SeriesPoint()
            {
                Argument = d.Supplier.ShortName,
                Brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 83, 171, 243)),
                Value = d.Rate.Value
            }).ToList();

            // After the ascending sort the last five points hold the highest rates, e.g. eight
            // points skip three.
            if (seriesPoints.Count > 5)
                seriesPoints = seriesPoints.Skip(seriesPoints.Count - 5).ToList();

            // Clearing first means a repeat call replaces the points instead of appending to them.
            series.Points.Clear();
            series.Points.AddRange(seriesPoints);
            // With no points, the Y range is left as it was.
            if (seriesPoints.Count > 0)
            {
                double min = seriesPoints.Min(p => Convert.ToDouble(p.Value));
                double max = seriesPoints.Max(p => Convert.ToDouble(p.Value));

                // Pads the range by 10 percent. Max is padded from the already lowered min, e.g.
                // 2..12 becomes 1..13.1. Equal values start from zero instead.
                min -= (max - min) * 0.1;
                max += (max - min) * 0.1;
                // Bounds are rounded to one decimal, matching the one-decimal rates.
                min = Math.Round(min, 1);
                max = Math.Round(max, 1);
                if (min >= max)
                {
                    min = 0;
                    // All-zero rates would give 0..0. Forcing max to at least 1 yields 0..1, so
                    // the axis keeps a span.
                    max = Math.Max(max, 1);
                }

                // Both ranges get the same bounds, so the shown span equals the full span.
                _diagram.AxisY.VisualRange = new Range()
                {
                    MaxValue = max,
                    MinValue = min
                };
                _diagram.AxisY.WholeRange = new Range()
                {
                    MaxValue = max,
                    MinValue = min
                };
            }
        }

        protected override List<Series> CreateSeries()
        {
            BorderlessSimpleBar2DModel model = new BorderlessSimpleBar2DModel();
            var temps = new Common.temps();

            series = new BarSideBySideSeries2D
            {
                BarWidth = 0.5,
                LabelsVisibility = true,
                Model = model,
                CrosshairLabelPattern = "{A}：{V}%",
                Label = new SeriesLabel()
                {
                    ElementTemplate = temps.seriesLabel.ElementTemplate,
                    ConnectorVisible = false,
                    TextPattern = "{V}%"
                }
            };
            // The shared template's model replaces the BorderlessSimpleBar2DModel set in the
            // initializer.
            series.Model = temps.barSideBySideSeries2D.Model;
            // Value labels sit past the end of each bar and show the rate with a percent sign. The
            // crosshair pattern adds the supplier name.
            series.Label.SetValue(BarSideBySideSeries2D.LabelPositionProperty, Bar2DLabelPosition.Outside);

            return new List<Series>() { series };
        }
        protected override AxisX2D CreateAxisx()
        {
            AxisX2D axisX = new AxisX2D()
            {
                Label = new AxisLabel
                {
                    Visible = true,
                    Padding = new Thickness(0, 0, 0, 0)
                },
                QualitativeScaleOptions = new QualitativeScaleOptions
                {
                    AutoGrid = false
                },
            };
            // On overlap, labels may rotate or stagger but are never hidden.
            axisX.Label.SetValue(Axis2D.ResolveOverlappingOptionsProperty, new AxisLabelResolveOverlappingOptions
            {
                AllowHide = false,
                AllowRotate = true,
                AllowStagger = true,
                MinIndent = 0
            });

            return axisX;
        }
        protected override AxisY2D CreateAxisY()
        {
            // The axis, its grid lines and its interlacing are all hidden. Its range, set by
            // GetDatas, still decides how long the bars are drawn.
            AxisY2D axisY = new AxisY2D
            {
                Label = new AxisLabel()
                {
                    TextPattern = "{V}%"
                },
                GridLinesMinorVisible = false,
                Visible = false,
                GridLinesVisible = false,
                Interlaced = false,
            };
            return axisY;
        }

        protected override BaseChartViewModel BuildDataContext()
        {
            // Data is loaded first and fills the series as a side effect. The returned view model
            // carries only the title and alert level.
            GetDatas();
            return new TestChartViewModel()
            {
                Title = "主要下线物料供应商Top10",
                ChartAlertLevel = ChartAlertLevel.General
            };
        }
    }
}
