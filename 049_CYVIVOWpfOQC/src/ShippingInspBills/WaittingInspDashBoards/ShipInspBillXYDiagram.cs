/*
 * Draws a bar chart of pending shipping inspection bills per line for a configured shop, with a
 * second series counting the bills that have waited longer than a threshold. OnRun subscribes to
 * TimerEvent for throttled reloads and then loads the data once. Each load rebuilds both point
 * lists from the controller and the database time and hands them to UpdateData, which fills the
 * two chart series. The property class sets the label font and colors, the overdue threshold, the
 * lines per page and the shop filter.
 */
using DevExpress.Xpf.Charts;
using CYVIVO.Domain;
using CYVIVO.OQC.ShippingInspBills;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.Common.Diagram.Components;
using CYVIVO.Wpf.QMS.Common.Converters;
using CYVIVO.Wpf.QMS.Common.Editors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace CYVIVO.Wpf.OQC.ShippingInspBills.WaittingInspDashBoards
{
    /// <summary>
    /// ShipInspBillXYDiagram.xaml 的交互逻辑
    /// </summary>
    [Category("质量")]
    public partial class ShipInspBillXYDiagram : ComponentItem
    {
        //变量定义
        private DispatcherTimer scrollTimer;
        private ShipInspBillDiagramProperty _property;
        /// <summary>
        /// Pending count per line, keyed by line name and rebuilt on every load.
        /// </summary>
        private List<SeriesPoint> intimePoints = new List<SeriesPoint>();
        /// <summary>
        /// Overdue count per line, holding the same keys in the same order as intimePoints.
        /// </summary>
        private List<SeriesPoint> overtimePoints = new List<SeriesPoint>();
        private DateTime _lastDispatchTime;
        /// <summary>
        /// Reload throttle in seconds, applied with AddSeconds. TimerEvent reloads happen at most
        /// once every 30 seconds, and the first event reloads at once because _lastDispatchTime
        /// starts at its default.
        /// </summary>
        private double MinDispatchTimeSpanMilSecs = 30;
        public ShipInspBillXYDiagram()
        {
            this.InitializeComponent();
            this.scrollTimer = new DispatcherTimer();
            this._property = this.UseProperty<ShipInspBillDiagramProperty>();
        }

        //事件处理
        protected override void OnRun()
        {
            base.OnRun();
            this.Dispatch();
            this.BindingData();
        }

        private void Dispatch()
        {
            AppRuntime.EventBus.Subscribe<TimerEvent>(this, (ev) =>
            {
                var now = DateTime.Now;
                if (now >= _lastDispatchTime.AddSeconds(MinDispatchTimeSpanMilSecs))
                {
                    _lastDispatchTime = now;
                    this.BindingData();
                }
            });
        }

        //私有函数
        private void BindingData()
        {
            // Both lists are cleared first so that points from the previous load do not pile up.
            this.intimePoints.Clear();
            this.overtimePoints.Clear();

            var infos = AppRuntime.Service.Resolve<ShippingInspBillController>().GetWaittingShipInspBills(_property.ShopAndLine.Shop, _property.ShopAndLine.Lines?.Split(';'));
            // Wait time is measured against the time returned by the repository's GetDbTime, not
            // against DateTime.Now.
            var now = RepositoryFactory.Find<ShippingInspBill>().GetDbTime();
            // Bills are grouped by resource name, giving one pair of points per line. With
            // YellowAlertTime at 2 and a database time of 10:30, a bill created at 08:00 has
            // waited 2.5 hours and counts as overdue, while one created at 08:45 does not.
            foreach (var item in infos.GroupBy(p => p.Resource.Name))
            {
                intimePoints.Add(new SeriesPoint(item.Key, item.Count()));
                // A threshold of zero or less turns the overdue series off by adding a zero for
                // every line.
                if(_property.YellowAlertTime > 0)
                {
                    overtimePoints.Add(new SeriesPoint(item.Key, item.Count(p => now - p.CreateDate > TimeSpan.FromHours(_property.YellowAlertTime))));
                }
                else
                {
                    overtimePoints.Add(new SeriesPoint(item.Key, 0));
                }
                
            }

            // Paging always starts at position 0, so only the first ColumnNum lines by pending
            // count are shown. A ColumnNum of 0 shows all lines.
            this.UpdateData(0,this._property.ColumnNum);
        }

        /// <summary>
        /// Without paging each series is sorted by its own value. With paging the page is chosen by
        /// pending count, and the overdue bars follow the same lines.
        /// </summary>
        private void UpdateData(int position, int columnNum = 0)
        {
            this.intimeSeries.Points.Clear();
            this.overtimeSeries.Points.Clear();
            if (columnNum == 0)
            {
                this.intimeSeries.Points.AddRange(intimePoints.OrderByDescending(p => p.Value));
                this.overtimeSeries.Points.AddRange(overtimePoints.OrderByDescending(p => p.Value));
            }
            else
            {
                // For example, with ColumnNum at 10 and 14 lines, the 10 lines with the most
                // pending bills are kept and the other 4 are left out.
                var pagePoints = intimePoints.OrderByDescending(p => p.Value).Skip(position).Take(columnNum).ToList();
                this.intimeSeries.Points.AddRange(pagePoints);
                // First always finds a match, because BindingData adds one overtime point with the
                // same Argument for every intime point.
                this.overtimeSeries.Points.AddRange(pagePoints.Select(ip => overtimePoints.First(op => op.Argument == ip.Argument)));
            }

            this.columnarChart.UpdateData();

        }

        public override void Refresh()
        {
            this.BindingData();
            base.Refresh();
        }

        protected override void OnClose()
        {
            // Stopping the timer and unsubscribing keep TimerEvent reloads from reaching a closed
            // component.
            scrollTimer.Stop();
            AppRuntime.EventBus.Unsubscribe<TimerEvent>(this);
            base.OnClose();
        }



    }

    /// <summary>
    /// Settings for the chart. The font and color setters write to the chart's labels, series and
    /// legends immediately, while the threshold, page size and filter are read on each load.
    /// </summary>
    public class ShipInspBillDiagramProperty : ComponentProperty<ShipInspBillXYDiagram>
    {
        private Color _inTimeForeground;
        private Color _inTimeColors;
        private Color _overTimeColors;

        [DisplayName("值字体大小")]
        [Description("值字体大小"), Category("柱形图设置")]
        public double InTimeFontSize
        {
            get
            {
                // The getter reads only the pending label, while the setter writes the same size
                // to both labels.
                return this.Item.inTimeLabel.FontSize;
            }
            set
            {
                this.Item.inTimeLabel.FontSize = value;
                this.Item.overTimeLabel.FontSize = value;
            }
        }
        [DisplayName("值字体颜色")]
        [Description("值字体颜色"), Category("柱形图设置")]
        public Color InTimeForeground {
            get
            {
                return _inTimeForeground;
            }
            set {
                // A single color is applied to both value labels.
                this._inTimeForeground = value;
                this.Item.inTimeLabel.Foreground = new SolidColorBrush(this._inTimeForeground);
                this.Item.overTimeLabel.Foreground = new SolidColorBrush(this._inTimeForeground);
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
                // A value of #00000000 is replaced by a fixed fallback color before the series,
                // its bars and the legend marker are painted.
                this._inTimeColors = value == (Color)System.Windows.Media.ColorConverter.ConvertFromString("#00000000")? (Color)System.Windows.Media.ColorConverter.ConvertFromString("#0091FE") : value;
                SetInTimeColors();
            }
        }

        private void SetInTimeColors()
        {
            this.Item.intimeSeries.Background = new SolidColorBrush(this.InTimeColors);
            this.Item.intimeSeries.Brush = new SolidColorBrush(this.InTimeColors);
            this.Item.inTimeLegend.MarkerBrush = new SolidColorBrush(this.InTimeColors);
        }

        [Category("柱形图设置")]
        [DisplayName("超时未检批次填充色")]
        [Description("超时未检批次填充色")]
        public Color OverTimeColors
        {
            get { return _overTimeColors; }
            set
            {
                this._overTimeColors = value == (Color)System.Windows.Media.ColorConverter.ConvertFromString("#00000000")? (Color)System.Windows.Media.ColorConverter.ConvertFromString("#F22A25") : value;
                SetOverTimeColors();
            }
        }

        private void SetOverTimeColors()
        {
            this.Item.overtimeSeries.Background = new SolidColorBrush(this.OverTimeColors);
            this.Item.overtimeSeries.Brush = new SolidColorBrush(this.OverTimeColors);
            this.Item.overTimeLegend.MarkerBrush = new SolidColorBrush(this.OverTimeColors);
        }

        /// <summary>
        /// Hours a bill may wait before it counts as overdue. It is read on every load, so a change
        /// shows at the next reload; the default is 2.
        /// </summary>
        [Category("表格设置")]
        [DisplayName("超时时间界限(小时)")]
        [Description("超时时间界限(小时)")]
        public double YellowAlertTime { get; set; } = 2;

        /// <summary>
        /// Number of lines shown at once; the default is 10, and 0 turns paging off.
        /// </summary>
        [Category("柱形图设置")]
        [DisplayName("单页产线数")]
        [Description("单页产线数")]
        public int ColumnNum { get; set; } = 10;

        [Category("数据过滤")]
        [DisplayName("车间产线")]
        [Description("车间产线")]
        [PropertyEditor(typeof(DashBoardShopToLineLookupEdit))]
        public ShopAndLine ShopAndLine { get; set; } = new ShopAndLine();
    }
}
