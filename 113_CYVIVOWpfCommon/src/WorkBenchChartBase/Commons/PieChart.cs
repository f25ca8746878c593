/*
 * Builds a pie chart on the ReportChartBase control. InitControl puts the series from the
 * overridable CreateSeries into an axis-free SimpleDiagram2D and sets it as the control's diagram;
 * by default there are no series.
 */
using System.Collections.Generic;
using DevExpress.Xpf.Charts;

namespace CYVIVO.Wpf.WorkBenchChartBase.Commons
{
    /// <summary>
    /// 饼图（环图）：子类给出序列和图例，BuildDataContext 填点。
    /// </summary>
    public abstract class PieChart : ReportChartBase
    {
        protected SimpleDiagram2D _diagram;

        protected override void InitControl()
        {
            base.InitControl();
            _diagram = new SimpleDiagram2D();
            foreach (var series in CreateSeries()) _diagram.Series.Add(series);
            _control.Diagram = _diagram;
        }

        protected virtual List<Series> CreateSeries()
        {
            return new List<Series>();
        }
    }
}
