/*
 * Builds a quality-cost chart of four stacked bar series, one per cost type, with quarter labels
 * on the X axis and cost values on the Y axis. The overrides supply the series, axes, legend and
 * data context. BuildDataContext turns the controller's cost records into one row per Month value,
 * with properties Season and Cost1 to Cost4. CreateSeries binds to those exact property names, so
 * renaming one side breaks the binding. When a diagram is present, BuildDataContext also resets
 * the Y grid spacing that CreateAxisY fixed at 100.
 */
using DevExpress.Xpf.Charts;
using CYVIVO.QMS.WorkBench.Common;
using CYVIVO.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchChartBase.ViewModels;
using CYVIVO.Wpf.QMS.WorkBench.Common;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CYVIVO.Wpf.QMS.WorkBench.QMS
{
    [ChartDefinition("关键管理事项", "质量成本", Url = "pack://application:,,,/CYVIVO.Wpf.QMS.WorkBench;component/Images/QmsCost.jpg", Module = ModuleFlag.Quality, GroupName = "质量成本")]
    class QmsCost : LineChart
    {
        protected override List<Series> CreateSeries()
        {
            var series = new List<Series>();
            // The counter j serves two purposes: it is the CostN suffix each series reads, and it
            // is cast to CostType for the legend text. BuildDataContext fills Cost1 to Cost4 from
            // named CostType members, so the order there has to match this cast.
            for (int j = 1; j <= 4; j++)
            {
                var series1 = new BarStackedSeries2D();
                series1.ValueDataMember = "Cost" + j.ToString();
                series1.ArgumentDataMember = "Season";
                series1.DisplayName = ((CostType)j).ToLabel();
                series1.Model = new BorderlessSimpleBar2DModel();
                series1.CrosshairLabelPattern = "{S}:{V}(万)";
                series1.LabelsVisibility = true;
                series.Add(series1);

                SeriesLabel series1Label = new SeriesLabel();
                series1.Label = series1Label;
                // Each pass takes the label template from a fresh temps instance, so every series
                // gets its own label object that uses the same template.
                series1Label.ElementTemplate = new temps().seriesLabel2.ElementTemplate;
                series1Label.ConnectorVisible = true;
                series1Label.TextPattern = "{V}";
                // The label position is set through BarSideBySideSeries2D's attached property,
                // which puts each value in the middle of its bar segment.
                series1Label.SetValue(BarSideBySideSeries2D.LabelPositionProperty, Bar2DLabelPosition.Center);

            }
            return series;

        }

        protected override AxisX2D CreateAxisx()
        {
            var axisx = new AxisX2D();

            var axisXLabel = new AxisLabel();
            axisx.Label = axisXLabel;

            axisx.Label.Visible = true;

            axisx.GridLinesVisible = false;

            axisXLabel.Padding = new Thickness(0, 0, 0, 0);
            // Crowded quarter labels may rotate or stagger but are never hidden, so every quarter
            // stays named.
            axisXLabel.SetValue(Axis2D.ResolveOverlappingOptionsProperty, new AxisLabelResolveOverlappingOptions()
            {
                AllowHide = false,
                AllowRotate = true,
                AllowStagger = true,
                MinIndent = 5
            });

            axisx.QualitativeScaleOptions = new QualitativeScaleOptions();
            // Turning AutoGrid off leaves one gridline per category instead of letting the chart
            // thin them.
            axisx.QualitativeScaleOptions.AutoGrid = false;
            return axisx;
        }
        protected override AxisY2D CreateAxisY()
        {
            var axisy = new AxisY2D();

            axisy.GridLinesMinorVisible = false;
            axisy.Visible = true;
            axisy.GridLinesVisible = false;
            axisy.Interlaced = false;
            var axisYLabel = new AxisLabel();
            axisy.Label = axisYLabel;
            axisYLabel.TextPattern = "{V}";
            // The fixed spacing of 100 applies only until BuildDataContext rescales it. That
            // happens only when there is data and _diagram is set.
            axisy.NumericScaleOptions = new ContinuousNumericScaleOptions() { AutoGrid = false, GridSpacing = 100 };
            axisYLabel.SetValue(Axis2D.ResolveOverlappingOptionsProperty, new AxisLabelResolveOverlappingOptions()
            {
                AllowHide = false,
                AllowRotate = true,
                AllowStagger = true,
                MinIndent = 1
            });
            return axisy;
        }

        protected override BaseChartViewModel BuildDataContext()
        {
            ChartCommonViewModel _Vm = new ChartCommonViewModel()
            {
                Title = "质量成本",
                ChartAlertLevel = ChartAlertLevel.N,
            };

            // Sorting by Month makes the Distinct months below come out in ascending order, which
            // is the left-to-right bar order.
            var datas = AppRuntime.Service.Resolve<RateReportController>().GetCostType().OrderBy(d => d.Month).ToList();
            var months = datas.Select(data => data.Month).Distinct();
            // Each month gives one row. A cost type with no records in that month sums to 0, so
            // its bar segment is empty rather than missing.
            var pointData = months.Select(season => new
            {
                Season = ("第" + season.ToString() + "季").L10N(),
                Cost1 = datas.Where(data => data.CostType == CostType.AppraisalCost && data.Month == season).Select(data => data.Cost).Sum(),
                Cost2 = datas.Where(data => data.CostType == CostType.PreventionCost && data.Month == season).Select(data => data.Cost).Sum(),
                Cost3 = datas.Where(data => data.CostType == CostType.FailureCharges && data.Month == season).Select(data => data.Cost).Sum(),
                Cost4 = datas.Where(data => data.CostType == CostType.DataLossCosts && data.Month == season).Select(data => data.Cost).Sum()
            })
                .ToList();
            if (pointData.Count > 0 && this._diagram != null)
            {
                // The tallest stack sets the scale. Example: if the largest quarter totals 500,
                // the spacing becomes 500 / 5 = 100, giving about five gridlines.
                var gridSpacing = pointData.Max(p => System.Convert.ToDouble(p.Cost1 + p.Cost2 + p.Cost3 + p.Cost4));
                this._diagram.AxisY.NumericScaleOptions.GridSpacing = gridSpacing / 5;
            }

            _Vm.BaseValues = pointData;
            return _Vm;
        }

        protected override Legend CreateLegend()
        {
            var legend = new Legend();
            legend.Visible = true;
            legend.BorderBrush = null;
            legend.Background = null;
            legend.Padding = new Thickness(0, -2, 0, 0);
            legend.Margin = new Thickness(-20, -6.8, -10, -15);
            legend.VerticalPosition = VerticalPosition.TopOutside;
            legend.Orientation = System.Windows.Controls.Orientation.Horizontal;
            legend.HorizontalPosition = HorizontalPosition.Right;
            return legend;
        }

    }
}
