// Stand-in for DevExpress WPF charts (DevExpress.Xpf.Charts, not served), the members 025's qualified-rate report adds: the
// X axis navigation, zoom and scroll of the XY diagram, the series' value scale and animation, the 3D simple diagram. Plain
// properties and calls; no zooming, scrolling or animating is rebuilt.
using System.Collections.ObjectModel;
using System.Windows.Markup;

namespace DevExpress.Xpf.Charts
{
    public partial class XYDiagram2D
    {
        public bool EnableAxisXNavigation { get; set; }

        public double AxisXZoomRatio { get; private set; }

        public double AxisXScrollPosition { get; private set; }

        public static void SetSeriesAxisY(Series series, SecondaryAxisY2D axis) => series.SetValue(SeriesAxisYProperty, axis);

        public void SetAxisXZoomRatio(double ratio) => this.AxisXZoomRatio = ratio;

        public void ScrollAxisXTo(double position) => this.AxisXScrollPosition = position;
    }

    public partial class Series
    {
        public ScaleType ValueScaleType { get; set; }

        public void Animate()
        {
        }
    }

    [ContentProperty(nameof(Series))]
    public class SimpleDiagram3D : Diagram
    {
        public ObservableCollection<Series> Series { get; } = new ObservableCollection<Series>();
    }
}
