// Stand-in for DevExpress WPF charts (DevExpress.Xpf.Charts, not served): the legend and its custom items, the pane,
// area and pie series, constant lines, palettes and scale options that the QMS workbench charts and boards set. Plain
// properties; no DevExpress chart behaviour (drawing, legend layout, scales) is rebuilt.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace DevExpress.Xpf.Charts
{
    public enum HorizontalPosition
    {
        LeftOutside,
        Left,
        Center,
        Right,
        RightOutside
    }

    public enum VerticalPosition
    {
        TopOutside,
        Top,
        Center,
        Bottom,
        BottomOutside
    }

    public enum PieLabelPosition
    {
        Outside,
        Inside,
        TwoColumns
    }

    public enum PieSweepDirection
    {
        Clockwise,
        Counterclockwise
    }

    public enum ConstantLineTitleAlignment
    {
        Near,
        Far
    }

    public partial class ChartControl
    {
        public ObservableCollection<Legend> Legends { get; } = new ObservableCollection<Legend>();

        /// <summary>The chart's legend (the first of its legends).</summary>
        public Legend Legend
        {
            get => this.Legends.Count > 0 ? this.Legends[0] : null;
            set
            {
                this.Legends.Clear();
                if (value != null) this.Legends.Add(value);
            }
        }

        public Palette Palette { get; set; }

        /// <summary>Asks the chart to read its series' points again.</summary>
        public void UpdateData()
        {
            this.InvalidateVisual();
        }
    }

    /// <summary>A legend: where it stands and its custom items.</summary>
    public class Legend : Control
    {
        public bool Visible { get; set; } = true;
        public Orientation Orientation { get; set; }
        public HorizontalPosition HorizontalPosition { get; set; }
        public VerticalPosition VerticalPosition { get; set; }
        public ObservableCollection<CustomLegendItem> CustomItems { get; } = new ObservableCollection<CustomLegendItem>();
    }

    /// <summary>A legend item given by the code: its text and marker.</summary>
    public class CustomLegendItem : FrameworkElement
    {
        public string Text { get; set; }
        public Brush MarkerBrush { get; set; }
    }

    /// <summary>A pane of an XY diagram.</summary>
    public class Pane : Control
    {
    }

    public partial class XYDiagram2D
    {
        public Pane DefaultPane { get; set; }
    }

    /// <summary>A diagram of series without axes (pies).</summary>
    [ContentProperty(nameof(Series))]
    public class SimpleDiagram2D : Diagram
    {
        public ObservableCollection<Series> Series { get; } = new ObservableCollection<Series>();
    }

    public partial class Series
    {
        public Brush Background { get; set; }
        public bool ShowInLegend { get; set; } = true;
        public string ArgumentDataMember { get; set; }
        public string ValueDataMember { get; set; }
        public object DataSource { get; set; }
    }

    public partial class SeriesPoint
    {
        public Brush Brush { get; set; }
    }

    /// <summary>Series with point markers; the angle of a marker's label is attached to the label.</summary>
    public static class MarkerSeries2D
    {
        public static readonly DependencyProperty AngleProperty =
            DependencyProperty.RegisterAttached("Angle", typeof(double), typeof(MarkerSeries2D));

        public static void SetAngle(DependencyObject label, double angle) => label.SetValue(AngleProperty, angle);

        public static double GetAngle(DependencyObject label) => (double)label.GetValue(AngleProperty);
    }

    /// <summary>A filled area under the points.</summary>
    public class AreaSeries2D : Series
    {
        public double Transparency { get; set; }
        public bool MarkerVisible { get; set; }
        public Marker2DModel MarkerModel { get; set; }
        public int MarkerSize { get; set; }
    }

    public class CircleMarker2DModel : Marker2DModel
    {
    }

    /// <summary>Stacked bars.</summary>
    public class BarStackedSeries2D : Series
    {
        public double BarWidth { get; set; }
        public Bar2DModel Model { get; set; }
    }

    /// <summary>A pie (a ring when it has a hole).</summary>
    public class PieSeries2D : Series
    {
        public double Rotation { get; set; }
        public PieSweepDirection SweepDirection { get; set; }
        public double HoleRadiusPercent { get; set; }
    }

    /// <summary>A ring of a nested donut; its points are its content.</summary>
    [ContentProperty(nameof(Points))]
    public class NestedDonutSeries2D : Series
    {
    }

    /// <summary>Pie series: where a pie's label stands is attached to the label.</summary>
    public static class PieSeries
    {
        public static readonly DependencyProperty LabelPositionProperty =
            DependencyProperty.RegisterAttached("LabelPosition", typeof(PieLabelPosition), typeof(PieSeries));

        public static void SetLabelPosition(DependencyObject label, PieLabelPosition position) => label.SetValue(LabelPositionProperty, position);

        public static PieLabelPosition GetLabelPosition(DependencyObject label) => (PieLabelPosition)label.GetValue(LabelPositionProperty);
    }

    /// <summary>A line across the diagram at a value of an axis: its style, colour and title.</summary>
    public class ConstantLine : DependencyObject
    {
        public object Value { get; set; }
        public LineStyle LineStyle { get; set; }
        public Brush Brush { get; set; }
        public string LegendText { get; set; }
        public ConstantLineTitle Title { get; set; }
    }

    public class ConstantLineTitle : ContentControl
    {
        public ConstantLineTitleAlignment Alignment { get; set; }
    }

    public class LineStyle : DependencyObject
    {
        public DashStyle DashStyle { get; set; }
        public int Thickness { get; set; } = 1;
    }

    /// <summary>The base of the axes: the axis' label.</summary>
    public abstract class AxisBase : DependencyObject
    {
        public AxisLabel Label { get; set; }
    }

    public partial class Axis2D
    {
        public ObservableCollection<ConstantLine> ConstantLinesInFront { get; } = new ObservableCollection<ConstantLine>();
        public NumericScaleOptionsBase NumericScaleOptions { get; set; }
    }

    public abstract class NumericScaleOptionsBase
    {
        public bool AutoGrid { get; set; } = true;
        public double GridSpacing { get; set; } = 1;
    }

    public class ContinuousNumericScaleOptions : NumericScaleOptionsBase
    {
    }

    /// <summary>The colours a chart gives its series.</summary>
    public abstract class Palette
    {
        public ObservableCollection<Color> Colors { get; } = new ObservableCollection<Color>();
    }

    public class CustomPalette : Palette
    {
    }
}
