/*
 * Base for a horizontal bar chart component. InitControl creates one bar series, with labels
 * outside the bars, on a rotated XY diagram. ChartItem, also used by the bar-line chart, wraps a
 * diagram in a ChartControl with its legend hidden, inside a ComponentItem that has its own name
 * scope holding the diagram as "diagram". Fill rebuilds a series' points from the first two
 * columns of a DataTable and is called on run and on Refresh.
 */
using System.Data;
using System.Windows;
using System.Windows.Media;
using CYVIVO.Wpf.Common.Diagram;
using DevExpress.Xpf.Charts;

namespace CYVIVO.Wpf.WorkBenchChartBase.Commons
{
    /// <summary>
    /// 柱状报表图（TOP 排名）：组件的内容是图表组件，其 XY 图名为 diagram（横向的柱）；GetData 给出的表
    /// 第一列为类别，第二列为值，每行一根柱。
    /// </summary>
    public abstract class BarSeriesReportChart : ComponentItem
    {
        protected BarSideBySideSeries2D barSeries;

        protected BarSeriesReportChart()
        {
            InitControl();
        }

        protected virtual void InitControl()
        {
            var style = new ReportChartTemplate().SideSeriesLabel;
            var label = style.Label;
            // Sets the attached bar label position on the template's label, so values are drawn
            // past the end of each bar.
            label.SetValue(BarSideBySideSeries2D.LabelPositionProperty, Bar2DLabelPosition.Outside);
            barSeries = new BarSideBySideSeries2D
            {
                ArgumentScaleType = ScaleType.Qualitative,
                LabelsVisibility = true,
                Label = label,
                Model = style.Model,
                Brush = new SolidColorBrush(Color.FromArgb(255, 83, 171, 243))
            };
            var diagram = new XYDiagram2D
            {
                Rotated = true,
                AxisX = new AxisX2D { Label = new AxisLabel() },
                AxisY = new AxisY2D { Label = new AxisLabel { TextPattern = "{V}" } }
            };
            diagram.Series.Add(barSeries);
            Content = ChartItem(diagram);
        }

        /// <summary>
        /// 图表组件：图表控件，XY 图以 diagram 之名可找。
        /// </summary>
        internal static ComponentItem ChartItem(XYDiagram2D diagram)
        {
            var item = new ComponentItem();
            // RegisterName needs a name scope on or above the element; giving each item its own
            // keeps "diagram" unique per item.
            NameScope.SetNameScope(item, new NameScope());
            item.RegisterName("diagram", diagram);
            item.Content = new ChartControl { Diagram = diagram, Legend = new Legend { Visible = false } };
            return item;
        }

        /// <summary>
        /// 柱的数据：第一列类别，第二列值。
        /// </summary>
        protected abstract void GetData(out DataTable barSeriesTable);

        protected override void OnRun()
        {
            base.OnRun();
            Refresh();
        }

        public override void Refresh()
        {
            GetData(out var table);
            Fill(barSeries, table);
        }

        internal static void Fill(Series series, DataTable table)
        {
            // Existing points are cleared first, so repeated refreshes do not append duplicates.
            series.Points.Clear();
            foreach (DataRow row in table.Rows)
                series.Points.Add(new SeriesPoint(System.Convert.ToString(row[0]), System.Convert.ToDouble(row[1])));
        }
    }
}
