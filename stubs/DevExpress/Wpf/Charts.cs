// Stand-in for DevExpress WPF charts (DevExpress.Xpf.Charts, not served): the chart control holds its diagram, the XY
// diagram its series and axes, a series its points and label. Only the members the parts call, as plain properties;
// no DevExpress chart behaviour (drawing, scales, crosshair, label layout) is rebuilt.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace DevExpress.Xpf.Charts
{
    /// <summary>How a series reads its arguments.</summary>
    public enum ScaleType
    {
        Auto,
        Qualitative,
        Numerical,
        DateTime
    }

    /// <summary>Where a bar's label stands.</summary>
    public enum Bar2DLabelPosition
    {
        Outside,
        Center
    }

    /// <summary>The chart: a control whose content is its diagram.</summary>
    [ContentProperty(nameof(Diagram))]
    public partial class ChartControl : Control
    {
        public Diagram Diagram { get; set; }
    }

    /// <summary>A chart's diagram.</summary>
    public abstract class Diagram : Control
    {
    }

    /// <summary>The 2D XY diagram: series, the X and Y axes and the secondary Y axes.</summary>
    [ContentProperty(nameof(Series))]
    public partial class XYDiagram2D : Diagram
    {
        /// <summary>The secondary Y axis a series is drawn against (attached to the series).</summary>
        public static readonly DependencyProperty SeriesAxisYProperty =
            DependencyProperty.RegisterAttached("SeriesAxisY", typeof(SecondaryAxisY2D), typeof(XYDiagram2D));

        public ObservableCollection<Series> Series { get; } = new ObservableCollection<Series>();
        public ObservableCollection<SecondaryAxisY2D> SecondaryAxesY { get; } = new ObservableCollection<SecondaryAxisY2D>();
        public AxisX2D AxisX { get; set; }
        public AxisY2D AxisY { get; set; }
        public bool Rotated { get; set; }
    }

    /// <summary>A series: its points, its label and how they are shown.</summary>
    public abstract partial class Series : DependencyObject
    {
        public SeriesPointCollection Points { get; } = new SeriesPointCollection();
        public SeriesLabel Label { get; set; }
        public bool LabelsVisibility { get; set; }
        public string DisplayName { get; set; }
        public string CrosshairLabelPattern { get; set; }
        public ScaleType ArgumentScaleType { get; set; }
        public Brush Brush { get; set; }
    }

    /// <summary>Bars side by side.</summary>
    public class BarSideBySideSeries2D : Series
    {
        /// <summary>Where the bars' labels stand (attached to the series' label).</summary>
        public static readonly DependencyProperty LabelPositionProperty =
            DependencyProperty.RegisterAttached("LabelPosition", typeof(Bar2DLabelPosition), typeof(BarSideBySideSeries2D));

        public double BarWidth { get; set; }
        public Bar2DModel Model { get; set; }
    }

    /// <summary>A line through the points.</summary>
    public class LineSeries2D : Series
    {
        public bool MarkerVisible { get; set; }
        public Marker2DModel MarkerModel { get; set; }
    }

    /// <summary>How a bar is drawn.</summary>
    public abstract class Bar2DModel
    {
    }

    public class BorderlessSimpleBar2DModel : Bar2DModel
    {
    }

    /// <summary>How a line's point marker is drawn.</summary>
    public abstract class Marker2DModel
    {
    }

    public class SquareMarker2DModel : Marker2DModel
    {
    }

    /// <summary>A series' point label: its text pattern and template.</summary>
    public class SeriesLabel : Control
    {
        public string TextPattern { get; set; }
        public DataTemplate ElementTemplate { get; set; }
        public bool ConnectorVisible { get; set; } = true;
    }

    /// <summary>A point: its argument and value.</summary>
    public partial class SeriesPoint
    {
        public SeriesPoint()
        {
        }

        public SeriesPoint(string argument, double value)
        {
            this.Argument = argument;
            this.Value = value;
        }

        public string Argument { get; set; }
        public double Value { get; set; }
    }

    public class SeriesPointCollection : ObservableCollection<SeriesPoint>
    {
        public void AddRange(IEnumerable<SeriesPoint> points)
        {
            foreach (var point in points) this.Add(point);
        }
    }

    /// <summary>An axis: its label, scale options, grid lines and ranges.</summary>
    public abstract partial class Axis2D : AxisBase
    {
        /// <summary>How the axis' labels avoid overlapping (attached to the label).</summary>
        public static readonly DependencyProperty ResolveOverlappingOptionsProperty =
            DependencyProperty.RegisterAttached("ResolveOverlappingOptions", typeof(AxisLabelResolveOverlappingOptions), typeof(Axis2D));

        public QualitativeScaleOptions QualitativeScaleOptions { get; set; }
        public bool Interlaced { get; set; }
        public bool Visible { get; set; } = true;
        public bool GridLinesVisible { get; set; }
        public bool GridLinesMinorVisible { get; set; }
        public Range VisualRange { get; set; }
        public Range WholeRange { get; set; }
    }

    public class AxisX2D : Axis2D
    {
    }

    public class AxisY2D : Axis2D
    {
    }

    public class SecondaryAxisY2D : Axis2D
    {
    }

    /// <summary>An axis' labels.</summary>
    public class AxisLabel : Control
    {
        public bool Visible { get; set; } = true;
        public int Angle { get; set; }
        public string TextPattern { get; set; }
    }

    public class AxisLabelResolveOverlappingOptions
    {
        public bool AllowHide { get; set; }
        public bool AllowRotate { get; set; }
        public bool AllowStagger { get; set; }
        public int MinIndent { get; set; }
    }

    public class QualitativeScaleOptions
    {
        public bool AutoGrid { get; set; }
    }

    /// <summary>An axis range.</summary>
    public class Range
    {
        public object MinValue { get; set; }
        public object MaxValue { get; set; }
    }
}
