/*
 * Shows a grid of first-inspection bills waiting for inspection, pages through them on a timer and
 * colours rows by alert level. OnRun calls Dispatch, which subscribes to TimerEvent for throttled
 * reloads, queues the scroll timer set-up and adds the alert row triggers. BindingData then loads
 * the list into _waittingInspList, which every scroll tick slices into pages. Settings come from
 * BillDataControlProperty, whose setters write straight to displayGrid. OnClose stops the timer
 * and ends the subscription.
 */
using CYVIVO.Domain;
using CYVIVO.Modules;
using CYVIVO.PQC.FirstInspBills;
using CYVIVO.Services;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.Common.Diagram.Components;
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

namespace CYVIVO.Wpf.PQC.FirstInspBills.WaittingInspDashBoards
{
    [Category("质量")]
    /// <summary>
    /// DisplayBillDataControl.xaml 的交互逻辑
    /// </summary>
    public partial class DisplayBillDataControl : ComponentItem
    {

        private DispatcherTimer scrollTimer;
        private BillDataControlProperty _property;
        /// <summary>
        /// Index of the page the next tick shows; the first load binds the whole list, so the first
        /// tick skips one page.
        /// </summary>
        private int _position = 1;
        private DateTime _lastDispatchTime;
        /// <summary>
        /// AddSeconds reads this as seconds, so TimerEvent reloads happen at most once per 30
        /// seconds.
        /// </summary>
        private double MinDispatchTimeSpanMilSecs = 30.0;//30 seconds
        public DisplayBillDataControl()
        {
            InitializeComponent();
            scrollTimer = new DispatcherTimer();
            _property = UseProperty<BillDataControlProperty>();
        }

        protected override void OnRun()
        {
            base.OnRun();
            Dispatch();
            BindingData();
        }

        private void Dispatch()
        {

            // Page size is fixed here from the height at run time, assuming rows of about 48
            // units; a height under 48 still gives a page of one row.
            int scrollNum = Math.Max(1, (int)(ActualHeight / 48));
            AppRuntime.EventBus.Subscribe<TimerEvent>(this, (ev) =>
            {
                DateTime now = DateTime.Now;
                // _lastDispatchTime starts at DateTime.MinValue, so the first TimerEvent always
                // reloads; later events inside the window are dropped.
                if(now >= _lastDispatchTime.AddSeconds(MinDispatchTimeSpanMilSecs))
                {
                    _lastDispatchTime = now;
                    BindingData();
                }
               
            });

            // Queued on the dispatcher, so the tick handler and timer start run after OnRun's
            // BindingData call has filled _waittingInspList.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                scrollTimer.Tick += delegate
                {
                    var total = (int)_waittingInspList.Count;
                    // Example with scrollNum 3 and 7 bills: maxPages is 3, so ticks show items 3–5
                    // at position 1, then item 6 at position 2, then wrap to items 0–2 and set
                    // position to 1.
                    var maxPages = (int)Math.Ceiling((decimal)total / scrollNum);
                    if (total > 0 && _position < maxPages)
                    {
                        this.displayGrid.DataContext = _waittingInspList.Skip(_position * scrollNum).Take(scrollNum);
                        _position++;
                    }
                    else
                    {
                        // An empty list also lands here, binding an empty page and leaving
                        // position at 1.
                        _position = 0;
                        this.displayGrid.DataContext = _waittingInspList.Skip(_position * scrollNum).Take(scrollNum);
                        _position++;
                    }
                };

                // ScrollItv defaults to one hour; only a null value falls back to ten seconds.
                if (_property.ScrollItv != null)
                    SetInterval(scrollTimer, _property.ScrollItv);
                else
                    scrollTimer.Interval = TimeSpan.FromSeconds(10.0);

                scrollTimer.Start();
            }));



            // Thresholds go to the converter in red-then-yellow order; the triggers match a result
            // of 2 for the red level and 1 for the yellow level.
            var array = new[] { _property.RedAlertTime, _property.YellowAlertTime };
            DataTrigger DataTrigger1 = new DataTrigger()
            {
                Binding = new Binding("CreateDate") { Converter = new WaitInspAlertcolorConverter(), ConverterParameter = array },
                Value = 2
            };
            // A RedAlert equal to the parsed "#00000000" is replaced by a fixed fallback brush;
            // YellowAlert below follows the same rule.
            DataTrigger1.Setters.Add(new Setter
            {
                Property = Control.ForegroundProperty,
                Value = _property.RedAlert == (Color)ColorConverter.ConvertFromString("#00000000") ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F22A25")) : new SolidColorBrush(_property.RedAlert)
            });
            DataTrigger DataTrigger2 = new DataTrigger()
            {
                Binding = new Binding("CreateDate") { Converter = new WaitInspAlertcolorConverter(), ConverterParameter = array },
                Value = 1
            };
            DataTrigger2.Setters.Add(new Setter
            {
                Property = Control.ForegroundProperty,
                Value = _property.YellowAlert == (Color)ColorConverter.ConvertFromString("#00000000") ? new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F7B21E")) : new SolidColorBrush(_property.YellowAlert)
            });
            // Alert colours are captured in these brushes here, so later changes to RedAlert or
            // YellowAlert don't reach the row style.
            this.displayGrid.RowStyle.Triggers.Add(DataTrigger1);
            this.displayGrid.RowStyle.Triggers.Add(DataTrigger2);
        }
        /// <summary>
        /// Builds a TimeSpan of TimeValue units of the chosen part, e.g. Minute with 5 gives a
        /// five-minute tick.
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
                case TimePart.Days:
                    timer.Interval = TimeSpan.FromDays(timeInv.TimeValue);
                    break;
                // An unlisted TimePart leaves the timer's interval as it was.
                default:
                    break;
            }
        }


        private EntityList<FirstInspBill> _waittingInspList;

        private void BindingData()
        {
            // Lines is split on ';' into line codes; a null Lines passes null rather than an empty
            // array.
            _waittingInspList =AppRuntime.Service.Resolve<FirstInspBillController>().GetWattingInspFirstBills(
                _property.ShopAndLine.Shop, _property.ShopAndLine.Lines?.Split(new char[] { ';' }));
            // DataContext is set only on the first load; after that, the scroll tick picks up the
            // reloaded list when it next slices a page.
            if (this.displayGrid.DataContext == null)
                this.displayGrid.DataContext = _waittingInspList;
            this.displayGrid.SelectedItems.Clear();
        }
        public override void Refresh()
        {
            BindingData();
            // Resetting to 1 makes the next tick show the second page, as after the first load.
            _position = 1;
            base.Refresh();
        }

        protected override void OnClose()
        {
            scrollTimer.Stop();
            // Without this, TimerEvent would keep reloading data for the closed control.
            AppRuntime.EventBus.Unsubscribe<TimerEvent>(this);
            base.OnClose();
        }
    }
    public class BillDataControlProperty : ComponentProperty<DisplayBillDataControl>
    {
        [Category("表格设置")]
        [DisplayName("背景色设置")]
        [Description("背景色设置")]
        public Color BackColor
        {
            get { return _backColor; }
            // Each set builds a new brush and applies it to the grid at once; the field keeps the
            // Color for the getter.
            set { _backColor = value; Item.displayGrid.Background = new SolidColorBrush(_backColor); }
        }

        private Color _backColor;

        [Category("表格设置")]
        [DisplayName("前景色设置")]
        [Description("前景色设置")]
        public Color ForceColor
        {
            get
            {
                return _forceColor;
            }
            set
            {
                _forceColor = value;
                Item.displayGrid.Foreground = new SolidColorBrush(_forceColor);
            }
        }
        private Color _forceColor;

        [Category("表格设置")]
        [DisplayName("超时预警颜色")]
        [Description("超时预警颜色")]
        public Color YellowAlert { get; set; }

        [Category("表格设置")]
        [DisplayName("严重超时预警颜色")]
        [Description("严重超时预警颜色")]
        public Color RedAlert { get; set; }


        [Category("表格设置")]
        [DisplayName("字体样式")]
        [Description("字体样式")]
        public FontStyle FontStyle
        {
            // Font settings are not stored here; they read and write displayGrid directly.
            get { return Item.displayGrid.FontStyle; }
            set { Item.displayGrid.FontStyle = value; }
        }

        [Category("外观")]
        [Description("字体类型")]
        [DisplayName("字体类型")]
        public virtual FontFamily FontFamily
        {
            get { return Item.displayGrid.FontFamily; }
            set { Item.displayGrid.FontFamily = value; }
        }

        [Category("表格设置")]
        [DisplayName("字体大小")]
        [Description("字体大小")]
        public double FontSize
        {
            get { return Item.displayGrid.FontSize; }
            set { Item.displayGrid.FontSize = value; }
        }

        [Category("表格设置")]
        [DisplayName("字体粗细")]
        [Description("字体粗细")]
        public FontWeight FontWeight
        {
            get { return Item.displayGrid.FontWeight; }
            set { Item.displayGrid.FontWeight = value; }
        }
        [Category("柱形图设置")]
        [DisplayName("单页产线数")]
        [Description("单页产线数")]
        public int ColumnNum { get; set; }


        [Category("表格设置")]
        [DisplayName("超时时间界限(小时)")]
        [Description("超时时间界限(小时)")]
        public double YellowAlertTime { get; set; } = 2;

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



        [Category("数据过滤")]
        [DisplayName("车间产线")]
        [Description("车间产线")]
        [PropertyEditor(typeof(DashBoardShopToLineLookupEdit))]
        public ShopAndLine ShopAndLine { get; set; } = new ShopAndLine();




    }
}
