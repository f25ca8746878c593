/*
 * Draws a semicircular gauge for the maintenance rate on the img canvas, comparing the current
 * rate with a target. The timer and network lifecycle matches the complaint panel: load once on
 * run, then on each tick, with the timer paused while the network is unavailable. Refresh stores
 * the target and current values as fractions, updates the label and tooltip, then calls Draw. Draw
 * rebuilds every canvas child from those two fields, using GetOffsetPoint to rotate points and
 * CreatePath to build wedges. img_SizeChanged redraws with the stored values, so resizing needs no
 * new data.
 */
using CYVIVO.QMS.WorkBench.Common;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Diagram;
using System.Windows.Controls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;
using CYVIVO.WorkBenchCommon;
using CYVIVO.Wpf.Services;
using CYVIVO.Logging;

namespace CYVIVO.Wpf.QMS.WorkBench.RIS
{
    [Category("目标管理")]
    public partial class MaintRate : ComponentItem
    {
        /// <summary>
        /// The target and current rate are kept as fractions, for example 0.08 for 8%. They persist
        /// between refreshes so size changes can redraw, and these defaults are used until the
        /// first load.
        /// </summary>
        double passRate = 0.08;
        double currentRate = 0;
        public DispatcherTimer timer
        {
            get;
            set;
        } = new DispatcherTimer();

        public MaintRate()
        {
            InitializeComponent();

            this.timer.Tick += Timer_Tick;
            this.timer.Interval = TimeSpan.FromSeconds(30);
        }

        private void NetworkChangeMonitor()
        {
            var netMonitor = AppRuntime.Service.Resolve<INetworkChangeMonitor>();

            // Removing each handler before adding it keeps a repeated OnRun from subscribing
            // twice.
            netMonitor.NetworkAvailableEvent -= OnNetworkAvailable;
            netMonitor.NetworkAvailableEvent += OnNetworkAvailable;

            netMonitor.NetworkNotAvailableEvent -= OnNetworkNotAvailable;
            netMonitor.NetworkNotAvailableEvent += OnNetworkNotAvailable;
        }

        private void OnNetworkAvailable(object sender, EventArgs e)
        {
            LogManager.Logger.Debug("module NetworkAvailableEvent");
            this.timer.Start();
        }

        private void OnNetworkNotAvailable(object sender, EventArgs e)
        {
            LogManager.Logger.Debug("module NetworkAvailableEvent");
            this.timer.Stop();
        }


        protected override void OnRun()
        {
            NetworkChangeMonitor();
            // The refresh is queued first, and the timer then waits one full interval before its
            // first tick.
            Refresh();
            this.timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            ExceptionHelper.CatchRemoteException(() =>
            {
                Refresh();
            });
        }

        protected override void OnClose()
        {
            base.OnClose();
            this.timer.Stop();
            var netMonitor = AppRuntime.Service.Resolve<INetworkChangeMonitor>();
            netMonitor.NetworkAvailableEvent -= OnNetworkAvailable;
            netMonitor.NetworkNotAvailableEvent -= OnNetworkNotAvailable;
        }

        public override void Refresh()
        {
            // The work is queued on the UI thread because it touches canvas children and labels.
            // Refresh returns before the data arrives.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => ExceptionHelper.CatchRemoteException(() =>
            {
                string tips = "";
                var data = AppRuntime.Service.Resolve<RateReportController>().GetMaintRate();
                // Index 0 holds the target and index 1 the current rate, both in percent. A value
                // of 8 becomes 0.08.
                passRate = data[0] / 100;
                currentRate = data[1] / 100;
                this.lbPreMonth.Content = data[1].ToString() + "%";

                // The tooltip converts the stored fraction back to percent for the target and
                // shows the current value as received.
                tips = "目标值：".L10N()+ (passRate*100).ToString() + "%\r\n";
                tips = tips + "当前维修率：".L10N()+ data[1].ToString() + "%\r\n";
                this.img.ToolTip = tips;
                Draw(passRate, currentRate);
            })));

        }

        /// <summary>
        /// Rotates sourcePoint around centerPoint by angle degrees, with screen Y pointing down. A
        /// point on the left of the center moves to the top at 90 degrees and to the right at 180.
        /// For example, (cx - r, cy) rotated by 90 gives (cx, cy - r).
        /// </summary>
        private Point GetOffsetPoint(Point centerPoint, Point sourcePoint, double angle)
        {
            double di = -angle * System.Math.PI / 180;
            return new Point
            {
                X = (sourcePoint.X - centerPoint.X) * System.Math.Cos(di) + (sourcePoint.Y - centerPoint.Y) * System.Math.Sin(di) + centerPoint.X,

                Y = -(sourcePoint.X - centerPoint.X) * System.Math.Sin(di) + (sourcePoint.Y - centerPoint.Y) * System.Math.Cos(di) + centerPoint.Y
            };
        }

        private void Draw(double pass_rate, double rate)
        {
            // The label colour is reset on every draw to a fixed ARGB value built from hex byte
            // strings.
            this.lbPreMonth.Foreground = new SolidColorBrush(Color.FromArgb(255, Convert.ToByte("e3", 16), Convert.ToByte("30", 16), Convert.ToByte("43", 16)));
            // The canvas background must be a SolidColorBrush. Its colour is passed to CreatePath
            // for wedge borders and the inner disc fill.
            var currentColor = (this.img.Background as SolidColorBrush).Color;

            // Clearing happens before the size check, so a canvas that is too small ends up empty
            // rather than showing a stale gauge.
            this.img.Children.Clear();
            // The radius fits both the width and a half-circle of the height. For a 210 by 80
            // canvas: min(200, 150) / 2 = 75.
            var w = System.Math.Min(this.img.ActualWidth - 10, this.img.ActualHeight * 2 - 10) / 2;

            if (w < 40)
                return;

            // The pivot sits at the bottom middle, 10 px above the edge, so the half-circle opens
            // upward.
            var centerPoint = new Point(this.img.ActualWidth / 2, this.img.ActualHeight - 10);

            // Ten wedges of 18 degrees cover 0 to 180, each trimmed 1 degree at both ends to leave
            // gaps. For i = 0 that gives 1 to 17. Wedges 0 to 5 (0 to 108 degrees) are green, 6
            // and 7 (108 to 144) orange, and 8 and 9 (144 to 180) red.
            for (int i = 0; i <= 9; i++)
            {
                if(i<6)
                    this.img.Children.Add(
                        CreatePath(centerPoint, w, i * 18 + 1, (i + 1) * 18 - 1, Colors.Green, currentColor));
                else if (i< 8)
                    this.img.Children.Add(
                        CreatePath(centerPoint, w, i * 18 + 1, (i + 1) * 18 - 1, Color.FromRgb(255, 111, 0), currentColor));
                else
                    this.img.Children.Add(
                        CreatePath(centerPoint, w, i * 18 + 1, (i + 1) * 18 - 1, Colors.Red, currentColor));

            }

            // A half-disc 30 px smaller in radius is drawn over the wedges, leaving a coloured
            // ring. Its fill is then rebound to the theme's ControlText brush.
            var path = this.CreatePath(centerPoint, w - 30, 0D, 180D, currentColor, currentColor);
            this.img.Children.Add(path);
            path.SetResourceReference(System.Windows.Shapes.Shape.FillProperty, new Themes.BrushesThemeKeyExtension()
            {
                ResourceKey = Themes.BrushesThemeKeys.ControlText
            });
            // The target lands at 80% of the sweep: 0.8 × 180 = 144 degrees, the start of the red
            // band. Example: target 0.08 and current 0.05 give 0.05 / 0.1 × 180 = 90 degrees.
            var angle = rate / (pass_rate / 0.8) * 180;
            // The cap stops a rate far above target from swinging the needle past the right end.
            angle = System.Math.Min(181, angle);

            var line = new System.Windows.Shapes.Line();
            // The needle is two gray lines from points 1 px above and below the pivot to one tip
            // at radius w - 25. This gives a thin tapered shape that ends inside the ring.
            var tmp = GetOffsetPoint(centerPoint, new Point(centerPoint.X, centerPoint.Y - 1), angle);

            line.X1 = tmp.X;
            line.Y1 = tmp.Y;

            tmp = GetOffsetPoint(centerPoint, new Point(centerPoint.X - w + 25, centerPoint.Y), angle);
            line.X2 = tmp.X;
            line.Y2 = tmp.Y;
            line.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
            line.StrokeThickness = 2;
            this.img.Children.Add(line);

            line = new System.Windows.Shapes.Line();
            tmp = GetOffsetPoint(centerPoint, new Point(centerPoint.X, centerPoint.Y + 1), angle);

            line.X1 = tmp.X;
            line.Y1 = tmp.Y;

            tmp = GetOffsetPoint(centerPoint, new Point(centerPoint.X - w + 25, centerPoint.Y), angle);
            line.X2 = tmp.X;
            line.Y2 = tmp.Y;
            line.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
            line.StrokeThickness = 2;
            this.img.Children.Add(line);

            var circle = new System.Windows.Shapes.Ellipse();
            circle.Width = 9;
            circle.Height = 9;
            circle.Stroke = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);

            // The 9 px hub is offset by 4, so it sits about centred on the pivot.
            circle.SetValue(Canvas.LeftProperty, centerPoint.X - 4);
            circle.SetValue(Canvas.TopProperty, centerPoint.Y - 4);
            circle.Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);

            this.img.Children.Add(circle);

        }

        /// <summary>
        /// Builds a closed wedge: a line from the center to radius r at angle1, a clockwise arc to
        /// angle2, then a line back to the center. Angles follow GetOffsetPoint, with 0 on the left
        /// and 180 on the right.
        /// </summary>
        System.Windows.Shapes.Path CreatePath(Point centerPoint, double r, double angle1, double angle2, Color fillColor, Color borderColor)
        {
            var p1 = new Point(centerPoint.X - r, centerPoint.Y);
            var p2 = new Point(centerPoint.X - r, centerPoint.Y);

            p1 = GetOffsetPoint(centerPoint, p1, angle1);
            p2 = GetOffsetPoint(centerPoint, p2, angle2);

            var path = new System.Windows.Shapes.Path();
            path.Stroke = new System.Windows.Media.SolidColorBrush(borderColor);
            path.StrokeThickness = 1;
            path.Fill = new System.Windows.Media.SolidColorBrush(fillColor);

            // The theme resource reference replaces the stroke brush set above, so wedge borders
            // follow the ControlText theme brush.
            path.SetResourceReference(System.Windows.Shapes.Shape.StrokeProperty, new Themes.BrushesThemeKeyExtension()
            {
                ResourceKey = Themes.BrushesThemeKeys.ControlText
            });
            var lineGeometry = new System.Windows.Media.PathGeometry();

            path.Data = lineGeometry;
            var figure0 = new System.Windows.Media.PathFigure();
            figure0.StartPoint = new System.Windows.Point(centerPoint.X, centerPoint.Y);
            lineGeometry.Figures.Add(figure0);
            var lineSegment4 = new System.Windows.Media.LineSegment();
            lineSegment4.Point = new System.Windows.Point(p1.X, p1.Y);
            figure0.Segments.Add(lineSegment4);

            var arc3 = new System.Windows.Media.ArcSegment();
            arc3.Size = new System.Windows.Size(r, r);
            arc3.Point = new System.Windows.Point(p2.X, p2.Y);
            // Clockwise on screen runs from the left side over the top toward the right, which
            // matches increasing angles.
            arc3.SweepDirection = System.Windows.Media.SweepDirection.Clockwise;

            figure0.Segments.Add(arc3);
            var lineSegment5 = new System.Windows.Media.LineSegment();
            lineSegment5.Point = new System.Windows.Point(centerPoint.X, centerPoint.Y);
            figure0.Segments.Add(lineSegment5);
            return path;
        }

        private void img_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The stored fractions are reused, so a resize redraws the gauge without another
            // controller call.
            Draw(passRate, currentRate);
        }
    }

    public class MaintProperty : ComponentProperty<MaintRate>
    {
        [Category("仪表设置")]
        [DisplayName("标题")]
        [Description("标题")]
        public string Title
        {
            get
            {
                return Convert.ToString(Item.lbTitle.Content);
            }
            set
            {
                Item.lbTitle.Content = value;
            }
        }

        [Category("仪表设置")]
        [DisplayName("刷新间隔(秒)")]
        [Description("刷新间隔(s)")]
        public int Interval
        {
            get
            {
                return Convert.ToInt32(Item.timer.Interval.TotalSeconds);
            }
            set
            {
                // Zero or negative values are ignored and the previous interval stays in effect.
                if (value > 0)
                    Item.timer.Interval = TimeSpan.FromSeconds(value);

            }
        }

    }

}
