/*
 * Shows the pending shipping inspection bills for a configured shop and its lines in a grid that
 * pages through them on a timer and colors rows by how long they have waited. OnRun loads the list
 * through BindingData. Dispatch then subscribes to the app-wide TimerEvent for throttled reloads,
 * queues the page timer and adds two row triggers. BindingData replaces _waittingInspList while
 * the page timer slices that same list by _position, so the two share it. OnClose stops the timer
 * and drops the subscription, and the property class pushes its appearance settings straight into
 * the grid and supplies the filter, thresholds and scroll interval.
 */
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.Common.Diagram.Components;
using CYVIVO.Wpf.QMS;
using CYVIVO.Wpf.QMS.Common.Converters;
using CYVIVO.Wpf.QMS.Common.Editors;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using CYVIVO.Resources;
using CYVIVO.OQC.ShippingInspBills;

namespace CYVIVO.Wpf.OQC.ShippingInspBills.WaittingInspDashBoards
{
    /// <summary>
    /// ShipBillDataGrid.xaml 的交互逻辑
    /// </summary>
    [Category("质量")]
    public partial class ShipBillDataGrid : ComponentItem
    {
        //变量定义
        private DispatcherTimer scrollTimer;
        /// <summary>
        /// Settings object obtained from UseProperty in the constructor. Dispatch and BindingData
        /// read its thresholds, colors, interval and shop filter.
        /// </summary>
        private ShipBillDataGridProperty _property;
        private EntityList<ShippingInspBill> _waittingInspList;
        /// <summary>
        /// Index of the next page to show. It starts at 1 because BindingData first binds the whole
        /// list, so the first tick jumps straight to the second page.
        /// </summary>
        private int _position = 1;
        /// <summary>
        /// Time of the last reload triggered by TimerEvent. Its default value lets the first event
        /// reload at once.
        /// </summary>
        private DateTime _lastDispatchTime;
        /// <summary>
        /// Throttle for TimerEvent reloads, applied with AddSeconds, so the list is refetched at
        /// most once every 30 seconds.
        /// </summary>
        private double MinDispatchTimeSpanMilSecs = 30;

        public ShipBillDataGrid()
        {
            this.InitializeComponent();
            this.scrollTimer = new DispatcherTimer();
            this._property = this.UseProperty<ShipBillDataGridProperty>();
        }

        //事件处理
        protected override void OnRun()
        {
            base.OnRun();
            // The data is loaded before Dispatch, so the tick handler never reads a null list.
            this.BindingData();
            this.Dispatch();
        }

        //函数定义
        private void Dispatch()
        {
            // Rows per page is the grid height divided by 48, never below 1; for example, an
            // ActualHeight of 480 gives 10. It is fixed when Dispatch runs, so later resizing does
            // not change the page size.
            var scrollNum = Math.Max(1, (int)(this.ActualHeight / 48));

            // Every TimerEvent is checked against the last reload time, so extra events inside the
            // throttle window are ignored.
            AppRuntime.EventBus.Subscribe<TimerEvent>(this, (ev) =>
            {
                var now = DateTime.Now;
                if (now >= _lastDispatchTime.AddSeconds(MinDispatchTimeSpanMilSecs))
                {
                    _lastDispatchTime = now;
                    this.BindingData();
                }
            });

            // The tick handler wiring and the timer start are queued on the dispatcher, so they
            // run after the current work on the UI thread.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.scrollTimer.Tick += (o, e) =>
                {
                    var totalNum = this._waittingInspList.Count;
                    // Page count, rounded up: 25 bills at 10 rows per page give 3.
                    var maxPosition = (decimal)Math.Ceiling(totalNum / (decimal)scrollNum);
                    
                    // Trace with 25 bills and 10 rows. Position 1 shows rows 11 to 20, and
                    // position 2 shows rows 21 to 25. Position 3 is not below 3, so the else
                    // branch shows rows 1 to 10 and sets the position to 1, and the cycle repeats.
                    // An empty list also takes the else branch and binds an empty page.
                    if (totalNum > 0 && _position < maxPosition)
                    {
                        this.displayGrid.DataContext = _waittingInspList.Skip(_position * scrollNum).Take(scrollNum);
                        _position++;
                    }
                    else
                    {
                        this._position = 0;
                        displayGrid.DataContext = _waittingInspList.Skip(_position * scrollNum).Take(scrollNum);
                        this._position++;
                    }
                };
                // The interval is read only once, here, so a later change to ScrollItv does not
                // retime the running timer. The 10-second fallback applies only when ScrollItv has
                // been set to null.
                if(_property.ScrollItv != null) {
                    SetInterval(this.scrollTimer, _property.ScrollItv);
                }
                else {
                    this.scrollTimer.Interval = TimeSpan.FromSeconds(10);
                }
                scrollTimer.Start();
            }));

            // Row colors come from two triggers on CreateDate. The converter receives the red and
            // yellow thresholds in that order; a result of 2 applies the RedAlert brush and 1
            // applies YellowAlert. A configured color of #00000000 is replaced by a fixed
            // fallback. Thresholds and colors are captured when the triggers are built.
            this.displayGrid.RowStyle.Triggers.Add(new DataTrigger
            {
                Binding = new Binding("CreateDate")
                {
                    Converter = new WaitInspAlertcolorConverter(),
                    ConverterParameter = new double[] { _property.RedAlertTime, _property.YellowAlertTime}
                },
                Value = 2,
                Setters =
                    {
                        new System.Windows.Setter() { Property=Control.ForegroundProperty, Value=_property.RedAlert == (Color)System.Windows.Media.ColorConverter.ConvertFromString("#00000000")? new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#F22A25")) : new SolidColorBrush(_property.RedAlert) },
                    }
            });
            this.displayGrid.RowStyle.Triggers.Add(new DataTrigger
            {
                Binding = new Binding("CreateDate")
                {
                    Converter = new WaitInspAlertcolorConverter(),
                    ConverterParameter = new double[] { _property.RedAlertTime, _property.YellowAlertTime}
                },
                Value = 1,
                Setters =
                    {
                        new System.Windows.Setter() { Property=Control.ForegroundProperty, Value= _property.YellowAlert == (Color)System.Windows.Media.ColorConverter.ConvertFromString("#00000000")? new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#F7B21E")) : new SolidColorBrush(_property.YellowAlert) },
                    }
            });
        }
        
        /// <summary>
        /// Maps the TimeInterval unit to a TimeSpan. A unit not listed in the switch leaves the
        /// timer interval unchanged.
        /// </summary>
        private void SetInterval(DispatcherTimer timer, TimeInterval timeInv)
        {
            switch (timeInv.TimePart)
            {
                case TimePart.Hour:
                    timer.Interval = TimeSpan.FromHours(timeInv.TimeValue);
                    break;
                case TimePart.Minute:
                    timer.Interval = TimeSpan.FromMinutes(timeInv.TimeValue);
                    break;
                case TimePart.Second:
                    timer.Interval = TimeSpan.FromSeconds(timeInv.TimeValue);
                    break;
                case TimePart.Day:
                    timer.Interval = TimeSpan.FromDays(timeInv.TimeValue);
                    break;
            }
        }

        private void BindingData()
        {
            // Lines is a semicolon-separated string that is split into an array; when it is null,
            // null is passed on to the controller.
            this._waittingInspList = AppRuntime.Service.Resolve<ShippingInspBillController>()
                                                        .GetWaittingShipInspBills(this._property.ShopAndLine.Shop, this._property.ShopAndLine.Lines?.Split(';'));

            // The grid gets the whole list only on the first load. Later reloads just replace the
            // field, and the tick handler shows the new data on its next page.
            if (displayGrid.DataContext == null)
                this.displayGrid.DataContext = this._waittingInspList;

            displayGrid.SelectedItems.Clear();
        }

        public override void Refresh()
        {
            this.BindingData();
            // The position is set back to 1 after the reload, so the next tick shows the second
            // page again.
            this._position = 1;
            base.Refresh();
        }

        protected override void OnClose()
        {
            // Both steps are needed so that neither the page timer nor TimerEvent reloads keep
            // touching a closed component.
            scrollTimer.Stop();
            AppRuntime.EventBus.Unsubscribe<TimerEvent>(this);
            base.OnClose();
        }


    }

    /// <summary>
    /// Settings for the grid. The appearance setters write to the grid immediately, while the
    /// alert, interval and filter values are read when the grid runs.
    /// </summary>
    public class ShipBillDataGridProperty : ComponentProperty<ShipBillDataGrid>
    {
        private Color _backColor;
        [DisplayName("背景色设置")]
        [Description("背景色设置"), Category("表格设置")]
        public Color BackColor
        {
            get { return this._backColor; }
            set
            {
                this._backColor = value;
                // Each set builds a new brush from the color. The getter returns the stored color,
                // not the grid's current brush.
                this.Item.displayGrid.Background = new SolidColorBrush(this._backColor);
            }
        }

        private Color _forceColor;
        [DisplayName("前景色设置")]
        [Description("前景色设置"), Category("表格设置")]
        public Color ForceColor
        {
            get { return this._forceColor; }
            set
            {
                this._forceColor = value;
                this.Item.displayGrid.Foreground = new SolidColorBrush(this._forceColor);
            }
        }

        [DisplayName("字体样式")]
        [Description("字体样式"), Category("表格设置")]
        public FontStyle FontStyle
        {
            get
            {
                // FontStyle, FontFamily, FontSize and FontWeight keep no field of their own; they
                // read and write the grid directly.
                return this.Item.displayGrid.FontStyle;
            }
            set
            {
                this.Item.displayGrid.FontStyle = value;
            }
        }

        [DisplayName("字体类型")]
        [Description("字体类型"), Category("外观")]
        public virtual FontFamily FontFamily
        {
            get
            {
                return this.Item.displayGrid.FontFamily;
            }
            set
            {
                this.Item.displayGrid.FontFamily = value;
            }
        }

        [DisplayName("字体大小")]
        [Description("字体大小"), Category("表格设置")]
        public double FontSize
        {
            get
            {
                return this.Item.displayGrid.FontSize;
            }
            set
            {
                this.Item.displayGrid.FontSize = value;
            }
        }

        [DisplayName("字体粗细")]
        [Description("字体粗细"), Category("表格设置")]
        public FontWeight FontWeight
        {
            get
            {
                return this.Item.displayGrid.FontWeight;
            }
            set
            {
                this.Item.displayGrid.FontWeight = value;
            }
        }

        [Category("表格设置")]
        [DisplayName("超时预警颜色")]
        [Description("超时预警颜色")]
        public Color YellowAlert { get; set; }

        [Category("表格设置")]
        [DisplayName("严重超时预警颜色")]
        [Description("严重超时预警颜色")]
        public Color RedAlert { get; set; }

        /// <summary>
        /// Passed to the row converter as the second threshold, in hours; the default is 2.
        /// </summary>
        [Category("表格设置")]
        [DisplayName("超时时间界限(小时)")]
        [Description("超时时间界限(小时)")]
        public double YellowAlertTime { get; set; } = 2;

        /// <summary>
        /// Passed to the row converter as the first threshold, in hours; the default is 4.
        /// </summary>
        [Category("表格设置")]
        [DisplayName("严重超时时间界限(小时)")]
        [Description("严重超时时间界限(小时)")]
        public double RedAlertTime { get; set; } = 4;

        [Category("表格设置")]
        [DisplayName("滚动间隔时间")]
        [Description("滚动间隔时间")]
        [PropertyEditor(typeof(DashBoardTimeIntervalEdit))]
        public TimeInterval ScrollItv { get; set; } = new TimeInterval()
        {
            TimePart = TimePart.Hour,
            TimeValue = 1
        };

        /// <summary>
        /// Shop and semicolon-separated Lines used as the query filter in BindingData.
        /// </summary>
        [Category("数据过滤")]
        [DisplayName("车间产线")]
        [Description("车间产线")]
        [PropertyEditor(typeof(DashBoardShopToLineLookupEdit))]
        public ShopAndLine ShopAndLine { get; set; } = new ShopAndLine();
    }
}
