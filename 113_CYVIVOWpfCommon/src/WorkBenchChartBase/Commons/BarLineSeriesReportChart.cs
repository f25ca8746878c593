/*
 * Base for a chart component that shows counts as bars and rates as a line on a secondary Y axis
 * labeled with %. InitControl builds both series and the XY diagram once, from the constructor,
 * and wraps the diagram with BarSeriesReportChart.ChartItem. OnRun and Refresh call GetData and
 * replace each series' points with rows from its own table.
 */
using System.Data;
using System.Windows.Media;
using CYVIVO.Wpf.Common.Diagram;
using DevExpress.Xpf.Charts;

namespace CYVIVO.Wpf.WorkBenchChartBase.Commons
{
    /// <summary>
    /// 柱线报表图（TOP 排名）：柱为数量，线为比率（百分数，画在次 Y 轴上）。GetData 给出的两张表第一列为类别，
    /// 第二列为值，每行一点。组件的内容是图表组件，其 XY 图名为 diagram。
    /// </summary>
    public abstract class BarLineSeriesReportChart : ComponentItem
    {
        protected BarSideBySideSeries2D barSeries;

        protected LineSeries2D lineSeries;

        protected BarLineSeriesReportChart()
        {
            // InitControl runs inside this constructor, so an override runs before the derived
            // class's constructor body.
            InitControl();
        }

        protected virtual void InitControl()
        {
            var template = new ReportChartTemplate();
            // Values are shown as given, followed by %, so rates must already be percentages: 12.5
            // shows as "12.5%".
            var rateAxis = new SecondaryAxisY2D { Label = new AxisLabel { TextPattern = "{V}%" } };
            barSeries = new BarSideBySideSeries2D
            {
                ArgumentScaleType = ScaleType.Qualitative,
                LabelsVisibility = true,
                Label = template.SideSeriesLabel.Label,
                Model = template.SideSeriesLabel.Model,
                DisplayName = "数量".L10N(),
                Brush = new SolidColorBrush(Color.FromArgb(255, 83, 171, 243))
            };
            lineSeries = new LineSeries2D
            {
                ArgumentScaleType = ScaleType.Qualitative,
                LabelsVisibility = true,
                Label = template.LineSeriesLabel,
                MarkerVisible = true,
                MarkerModel = new SquareMarker2DModel(),
                DisplayName = "比率".L10N(),
                Brush = new SolidColorBrush(Color.FromArgb(255, 237, 125, 49))
            };
            // Replaces the text pattern on the label taken from the template, so line point labels
            // also end in %.
            lineSeries.Label.TextPattern = "{V}%";
            // Plots the line against the rate axis; that axis also has to be in SecondaryAxesY,
            // which is done below.
            lineSeries.SetValue(XYDiagram2D.SeriesAxisYProperty, rateAxis);
            var diagram = new XYDiagram2D
            {
                AxisX = new AxisX2D { Label = new AxisLabel() },
                AxisY = new AxisY2D { Label = new AxisLabel() }
            };
            diagram.SecondaryAxesY.Add(rateAxis);
            diagram.Series.Add(barSeries);
            diagram.Series.Add(lineSeries);
            // ChartItem registers the diagram under the name "diagram".
            Content = BarSeriesReportChart.ChartItem(diagram);
        }

        /// <summary>
        /// 柱（数量）和线（比率）的数据：第一列类别，第二列值。
        /// </summary>
        protected abstract void GetData(out DataTable barSeriesTable, out DataTable lineSeriesTable);

        protected override void OnRun()
        {
            base.OnRun();
            // Loads the data once when the component runs.
            Refresh();
        }

        public override void Refresh()
        {
            // The two tables are filled separately, so their categories and row counts may differ.
            GetData(out var bars, out var lines);
            BarSeriesReportChart.Fill(barSeries, bars);
            BarSeriesReportChart.Fill(lineSeries, lines);
        }
    }
}
