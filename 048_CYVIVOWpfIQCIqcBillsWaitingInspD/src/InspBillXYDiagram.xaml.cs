/*
 * Shows pending inspection records as a two-series column chart with one column pair per category:
 * the count of all pending records and the count that are overdue. OnRun loads the data once, then
 * hooks network-availability events and the application TimerEvent, so the chart reloads while the
 * network is up, at most once per MinDispatchTimeSpanMilSecs. BindingData fills the two shared
 * point lists, and UpdateData copies them, sorted and optionally cut to ColumnNum categories, into
 * the chart series. ColumnChartProperty holds the designer-editable settings: its setters push
 * fonts and colors straight to the tile's XAML elements, and BindingData reads its group filter,
 * overdue threshold and column count.
 */
using DevExpress.Xpf.Charts;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.IQC.IqcBills;
using CYVIVO.IQC.IqcBills.WaitingInspDashBoards;
using CYVIVO.Logging;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.Common.Diagram.Components;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using System.Windows.Threading;

namespace CYVIVO.Wpf.IQC.IqcBills.WaitingInspDashBoards
{
    [Category("质量")]
    public partial class InspBillXYDiagram : ComponentItem
    {
        private DispatcherTimer scrollTimer;
        private ColumnChartProperty _property;
        /// <summary>
        /// Rebuilt on every BindingData call. For each category, both lists get a point with the
        /// same argument, which UpdateData relies on to pair the columns.
        /// </summary>
        private List<SeriesPoint> intimePoints = new List<SeriesPoint>();
        private List<SeriesPoint> overtimePoints = new List<SeriesPoint>();

        /// <summary>
        /// Only the TimerEvent handler updates this, so loads from OnRun and Refresh do not restart
        /// the throttle window.
        /// </summary>
        DateTime _lastDispatchTime;
        double MinDispatchTimeSpanMilSecs = 30;//事件发送时间间隔，单位秒
        public InspBillXYDiagram()
        {
            InitializeComponent();
            scrollTimer = new DispatcherTimer();
             _property =  this.UseProperty<ColumnChartProperty>();
        }



        protected override void OnRun()
        {
            base.OnRun();
            // Loading before subscribing lets the tile show data at once instead of waiting for
            // the first timer event.
            BindingData();
            Dispatch();
        }


        private void Dispatch()
        {
           NetworkChangeMonitor();
           SubscribeReload();
        }



        private void NetworkChangeMonitor()
        {
            var m = AppRuntime.Service.Resolve<CYVIVO.Wpf.Services.INetworkChangeMonitor>();
            m.NetworkAvailableEvent += OnNetworkAvailable;
            m.NetworkNotAvailableEvent += OnNetworkNotAvailable;
        }

        /// <summary>
        /// Resubscribing keeps the existing _lastDispatchTime, so the next reload still waits until
        /// the throttle window has passed.
        /// </summary>
        private void OnNetworkAvailable(object sender, EventArgs e)
        {
                LogManager.Logger.Debug("module NetworkAvailableEvent");
                scrollTimer.Start();
                SubscribeReload();
                
        }

        private void SubscribeReload()
        {
            // Dropping any earlier subscription first means that calling this again, from OnRun
            // and later from OnNetworkAvailable, leaves one handler rather than several that would
            // each reload per event.
            AppRuntime.EventBus.Unsubscribe<TimerEvent>(this);
            AppRuntime.EventBus.Subscribe<TimerEvent>(this, ev =>
            {
                var d = DateTime.Now;
                // _lastDispatchTime starts at DateTime.MinValue, so the first timer event
                // after the tile starts always reloads.
                if (d >= _lastDispatchTime.AddSeconds(MinDispatchTimeSpanMilSecs))
                {
                    _lastDispatchTime = d;
                    BindingData();
                }
            });
        }

        /// <summary>
        /// While the network is down no timer-driven reloads happen, but Refresh still calls
        /// BindingData directly.
        /// </summary>
        private void OnNetworkNotAvailable(object sender, EventArgs e)
        {
                LogManager.Logger.Debug("module NetworkAvailableEvent");
                scrollTimer.Stop();
                AppRuntime.EventBus.Unsubscribe<TimerEvent>(this);
               
        }
        private void BindingData()
        {
            intimePoints.Clear();
            overtimePoints.Clear();
            var groupIdArr = new List<double>();
            // Each semicolon-separated segment must parse as a number, so an empty segment, for
            // example from a trailing semicolon, makes double.Parse throw. A null InspGroup leaves
            // the list empty.
            _property.InspGroup?.Split(';').ForEach(p => groupIdArr.Add(double.Parse(p)));
            var controller = AppRuntime.Service.Resolve<IqcBillController>();
            var records = controller.GetInspDataViewModels(groupIdArr);
            // Returning here skips UpdateData, so the chart keeps its previous columns even though
            // both point lists are already empty.
            if (records == null) return;
            // Ages are measured against the database clock, so a skewed local clock does not
            // change which records count as overdue.
            var now = RepositoryFactory.Find<IqcBill>().GetDbTime();
            records.GroupBy(p => p.CategoryName).ToList().ForEach(p =>
            {
                // The pending count includes overdue records, so the overdue column is a subset.
                // For example, 5 records with 2 older than a YellowAlertTime of 24 hours give
                // points of 5 and 2.
                intimePoints.Add(new SeriesPoint(p.Key, p.Count()));
                if (_property.YellowAlertTime > 0)
                {
                    var list = p.ToList();
                    // The comparison is strict: a record exactly YellowAlertTime hours old is not
                    // yet overdue.
                    var filterList = list.Where(item => now - item.CreateDate > TimeSpan.FromHours(_property.YellowAlertTime));
                    overtimePoints.Add(new SeriesPoint(p.Key, filterList.Count()));
                }
                else
                {
                    overtimePoints.Add(new SeriesPoint(p.Key, 0));
                }
            });
            UpdateData(0,_property.ColumnNum);
        }
        
        private void UpdateData(int position,int columnNum = 0)
        {
            intimeSeries.Points.Clear();
            overtimeSeries.Points.Clear();
            // With no page size, each series is sorted by its own counts, so the two series may
            // list categories in different orders.
            if (columnNum == 0)
            {
                intimeSeries.Points.AddRange(intimePoints.OrderByDescending(p => p.Value));
                overtimeSeries.Points.AddRange(overtimePoints.OrderByDescending(p => p.Value));
            }
            else
            {
                // Categories are sorted by pending count, highest first, before the page window is
                // taken; the overdue series shows the same categories. With position 0 and ColumnNum 10, this is the ten largest.
                var page = intimePoints.OrderByDescending(p => p.Value).Skip(position).Take(columnNum).ToList();
                intimeSeries.Points.AddRange(page);
                // First always finds a match because BindingData adds an overtime point for every
                // intime argument.
                overtimeSeries.Points.AddRange(page.Select(ip => overtimePoints.First(op => op.Argument == ip.Argument)));
            }
            columnarChart.UpdateData();
        }

        /// <summary>
        /// A manual refresh bypasses the throttle and leaves _lastDispatchTime unchanged.
        /// </summary>
        public override void Refresh()
        {
            BindingData();
            base.Refresh();
        }
        /// <summary>
        /// Undoes every subscription made by OnRun and Dispatch, so a closed tile gets no further
        /// reloads.
        /// </summary>
        protected override void OnClose()
        {
            scrollTimer.Stop();
            AppRuntime.EventBus.Unsubscribe<TimerEvent>(this);
            var m = AppRuntime.Service.Resolve<CYVIVO.Wpf.Services.INetworkChangeMonitor>();
            m.NetworkAvailableEvent -= OnNetworkAvailable;
            m.NetworkNotAvailableEvent -= OnNetworkNotAvailable;
            base.OnClose();
        }
    }
    /// <summary>
    /// Designer-editable settings for the chart tile. The setters write through Item to named
    /// elements of the tile, so they take effect immediately.
    /// </summary>
    public class ColumnChartProperty : ComponentProperty<InspBillXYDiagram>
    {
        private Color _inTimeForeground;
        private Color _inTimeColors;
        private Color _overTimeColors;

        [Category("柱形图设置")]
        [DisplayName("值字体大小")]
        [Description("值字体大小")]
        public double InTimeFontSize
        {
            // Only inTimeLabel is read, since the setter keeps both labels at the same size.
            get { return Item.inTimeLabel.FontSize;}
            set
            {
                Item.inTimeLabel.FontSize = value;
                Item.overTimeLabel.FontSize = value;
            }
        }

        [Category("柱形图设置")]
        [DisplayName("值字体颜色")]
        [Description("值字体颜色")]
        public Color InTimeForeground
        {
            get { return _inTimeForeground; }
            set
            {
                _inTimeForeground = value;
                // Both value labels share one color, each set through its own new brush.
                Item.inTimeLabel.Foreground = new SolidColorBrush(_inTimeForeground);
                Item.overTimeLabel.Foreground = new SolidColorBrush(_inTimeForeground);
            }
        }


        [Category("柱形图设置")]
        [DisplayName("待检批次填充色")]
        [Description("待检批次填充色")]
        public Color InTimeColors
        {
            get { return _inTimeColors; }
            set
            {
                // A fully transparent #00000000, which is also the value of a default Color, is
                // replaced with #0091FE so the pending columns stay visible.
                _inTimeColors = value == (Color) ColorConverter.ConvertFromString("#00000000")
                    ? (Color) ColorConverter.ConvertFromString("#0091FE")
                    : value;

                SetInTimeColors();

            }
        }

        /// <summary>
        /// The series fill, its brush and the legend marker all get the same color, each through a
        /// new brush on every call.
        /// </summary>
        private void SetInTimeColors()
        {
            Item.intimeSeries.Background = new SolidColorBrush(InTimeColors);
            Item.intimeSeries.Brush = new SolidColorBrush(InTimeColors);
            Item.inTimeLegend.MarkerBrush = new SolidColorBrush(InTimeColors);

        }

        [Category("柱形图设置")]
        [DisplayName("超时未检批次填充色")]
        [Description("超时未检批次填充色")]
        public Color OverTimeColors
        {
            get { return _overTimeColors; }
            set
            {
                // As with InTimeColors, a transparent #00000000 falls back to #F22A25.
                _overTimeColors = value == (Color)ColorConverter.ConvertFromString("#00000000")
                    ? (Color)ColorConverter.ConvertFromString("#F22A25")
                    : value;
                SetOverTimeColors();
            }

        }

        private void SetOverTimeColors()
        {
            Item.overtimeSeries.Background = new SolidColorBrush(OverTimeColors);
            Item.overtimeSeries.Brush = new SolidColorBrush(OverTimeColors);
            Item.overTimeLegend.MarkerBrush = new SolidColorBrush(OverTimeColors);

        }
        /// <summary>
        /// Age threshold in hours for overdue records. A value of 0 or less turns the overdue count
        /// off, and every overdue point becomes 0.
        /// </summary>
        [Category("表格设置")]
        [DisplayName("超时时间界限(小时)")]
        [Description("超时时间界限(小时)")]
        public double YellowAlertTime { get; set; }

        [Category("数据过滤")]
        [DisplayName("检验组")]
        [Description("检验组")]
        [PropertyEditorAttribute(typeof(DashInspBoardLookupEdit))]
        public string InspGroup { get; set; }
        /// <summary>
        /// Number of categories shown per page, largest first. A value of 0 shows all categories.
        /// </summary>
        [Category("柱形图设置")]
        [DisplayName("单页检验组数")]
        [Description("单页检验组数")]
        public int ColumnNum { get; set; } = 10;
    }
}
