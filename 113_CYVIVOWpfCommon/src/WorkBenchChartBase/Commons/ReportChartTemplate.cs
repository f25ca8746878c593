/*
 * Builds chart label looks in code. Each label is a DataTemplate made of a padded Border around a
 * TextBlock bound to Text, using the colours passed to Create. Every ReportChartTemplate instance
 * creates its own labels and bar series.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using DevExpress.Xpf.Charts;

namespace CYVIVO.Wpf.WorkBenchChartBase.Commons
{
    /// <summary>
    /// 报表图的标签样式：折线的标签（LineSeriesLabel 深底白字，LineSeriesLabel2 无底），序列取其 ElementTemplate 用；
    /// 柱的样式（SideSeriesLabel：无边框的柱），柱序列取其 Model 和 Label 用。
    /// </summary>
    public class ReportChartTemplate
    {
        public SeriesLabel LineSeriesLabel { get; } = Create(new SolidColorBrush(Color.FromArgb(255, 30, 144, 255)), Brushes.White);

        public SeriesLabel LineSeriesLabel2 { get; } = Create(null, Brushes.White);

        public BarSideBySideSeries2D SideSeriesLabel { get; } = new BarSideBySideSeries2D { Model = new BorderlessSimpleBar2DModel(), Label = Create(null, Brushes.Black) };

        /// <summary>
        /// 标签：一个框（背景 <paramref name="background"/>）里显示标签文本。
        /// </summary>
        private static SeriesLabel Create(Brush background, Brush foreground)
        {
            var text = new FrameworkElementFactory(typeof(TextBlock));
            // The Text path is resolved against whatever data context the chart gives the label
            // element.
            text.SetBinding(TextBlock.TextProperty, new Binding("Text"));
            text.SetValue(TextBlock.ForegroundProperty, foreground);
            var border = new FrameworkElementFactory(typeof(Border));
            // A null background leaves the Border unpainted, so LineSeriesLabel2 and the bar label
            // show text without a box. The padding is 3 on the left and right and 1 on the top and
            // bottom.
            border.SetValue(Border.BackgroundProperty, background);
            border.SetValue(Border.PaddingProperty, new Thickness(3, 1, 3, 1));
            border.AppendChild(text);
            return new SeriesLabel { ElementTemplate = new DataTemplate { VisualTree = border } };
        }
    }
}
