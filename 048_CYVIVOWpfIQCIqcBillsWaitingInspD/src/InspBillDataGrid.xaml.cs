/*
 * A dashboard grid of IQC bills waiting for inspection that pages through the list on a timer,
 * reloads on app-wide TimerEvents at most once per 30 seconds, and colours rows by how long they
 * have waited. OnRun loads the data, then Dispatch sizes pages from the grid height, subscribes to
 * network changes and reloads, queues the scroll-timer setup and adds two row triggers.
 * _waittingInspList is shared: BindingData replaces it and each scroll tick pages through whatever
 * it holds. Losing the network stops scrolling and reloads, reconnecting restarts both, and
 * OnClose tears both down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using CYVIVO.IQC;
using CYVIVO.IQC.IqcBills;
using CYVIVO.IQC.IqcBills.WaitingInspDashBoards;
using CYVIVO.Logging;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.Common.Diagram.Components;
using CYVIVO.Wpf.QMS.Common.Editors;
using CYVIVO.Wpf.QMS.Common.Converters;
using CYVIVO.Wpf.Services;
using CYVIVO.WorkBenchCommon;
using DataGrid = System.Windows.Controls.DataGrid;

namespace CYVIVO.Wpf.IQC.IqcBills.WaitingInspDashBoards
{
    /// <summary>
    /// InspBillDataGrid.xaml 的交互逻辑
    /// </summary>
    [System.ComponentModel.Category("质量")]
    public partial class InspBillDataGrid : ComponentItem
    {
        private DispatcherTimer scrollTimer;
        /// <summary>
        /// Index of the next page the scroll tick shows. It starts at 1 because the first binding
        /// displays the list from its first row.
        /// </summary>
        private int _position = 1;
        private InspBillGridProperty _property;
        private List<InspDataViewModel> _waittingInspList;
        private DateTime _lastDispatchTime;
        /// <summary>
        /// Used as seconds through AddSeconds, so a TimerEvent reloads at most once per 30 seconds.
        /// </summary>
        private double MinDispatchTimeSpanMilSecs = 30;

        public InspBillDataGrid()
        {
            InitializeComponent();
            scrollTimer = new DispatcherTimer();
            // The settings that Dispatch and BindingData read. Its colour and font setters write
            // straight to displayGrid.
            _property = UseProperty<InspBillGridProperty>();


        }

        /// <summary>
        /// 监听网络变化
        /// </summary>
        private void NetworkChangeMonitor()
        {                             
            var networkChangeMonitor = AppRuntime.Service.Resolve<INetworkChangeMonitor>();
            networkChangeMonitor.NetworkAvailableEvent += OnNetworkAvailable;
            networkChangeMonitor.NetworkNotAvailableEvent += OnNetworkNotAvailable;
            // SubscribeReload removes this control's TimerEvent subscription before adding one,
            // which is why the reconnect handler can call it again.
            SubscribeReload();
            
        }

        private void OnNetworkAvailable(object sender, EventArgs e)
        {
            LogManager.Logger.Debug("module NetworkAvailableEvent");
            scrollTimer.Start();
            // Resubscribing on reconnect resumes periodic reloads.
            SubscribeReload();
        }

        private void OnNetworkNotAvailable(object sender, EventArgs e)
        {
            LogManager.Logger.Debug("module NetworkAvailableEvent");
            scrollTimer.Stop();
            // Dropping the subscription stops reloads during the outage, and with the scroll timer
            // stopped the current page stays on screen.
            AppRuntime.EventBus.Unsubscribe<TimerEvent>(this);
        }

        private void SubscribeReload()
        {
            AppRuntime.EventBus.Unsubscribe<TimerEvent>(this);
            AppRuntime.EventBus.Subscribe<TimerEvent>(this, ev =>
            {
                var now = DateTime.Now;
                // Example: after a reload at t=0s, an event at t=20s is skipped and one at t=31s
                // reloads and becomes the new baseline.
                if (now >= _lastDispatchTime.AddSeconds(MinDispatchTimeSpanMilSecs))
                {
                    _lastDispatchTime = now;
                    BindingData();
                }
            });
        }

        /// <summary>
        /// 启动组件
        /// </summary>
        protected override void OnRun()
        {
            base.OnRun();
            // Loading first gives displayGrid its initial full-list DataContext before paging
            // begins.
            BindingData();
            Dispatch();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Dispatch()
        {
            // Rows per page assume a 48-pixel row, e.g. a 500-pixel grid shows 10 rows; a grid
            // under 48 pixels still gives a page of one row.
            var scrollNum = Math.Max(1, (int)(ActualHeight / 48));

            // MinValue makes the first TimerEvent after start or reconnect reload immediately.
            _lastDispatchTime = DateTime.MinValue;
            NetworkChangeMonitor();
            // This runs after Dispatch returns, so the row triggers below are added first. The
            // page size is fixed from the height at that moment, and later resizes do not change
            // it.
            Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    scrollTimer.Tick += delegate(object o, EventArgs e)
                    {

                        ExceptionHelper.CatchRemoteException(() =>
                        {
                            var sum = _waittingInspList.Count;
                            // The decimal cast keeps the fraction, e.g. 25 rows with 10 per page
                            // gives 2.5, rounded up to 3 pages.
                            var page = Math.Ceiling((decimal) sum / scrollNum);
                            // With 25 rows and 10 per page, _position 1 shows rows 10–19 and 2
                            // shows rows 20–24. At 3 the condition fails and the tick wraps to
                            // rows 0–9. A list no longer than one page always shows its first
                            // page.
                            if (sum > scrollNum && _position < page)
                            {
                                displayGrid.DataContext = _waittingInspList.Skip(_position * scrollNum).Take(scrollNum);
                                _position++;
                            }
                            else
                            {
                                _position = 0;
                                displayGrid.DataContext = _waittingInspList.Skip(_position * scrollNum).Take(scrollNum);
                                _position++;
                            }

                        });
                    };

                    // ScrollItv defaults to one hour, so the 10-second fallback applies only when
                    // it is set to null.
                    if (_property.ScrollItv != null)
                    {
                        SetInterval(scrollTimer, _property.ScrollItv);
                    }
                    else
                    {
                        scrollTimer.Interval = TimeSpan.FromSeconds(10);
                    }
                    scrollTimer.Start();
                }));
            // Hour thresholds are passed as [red, yellow] to WaitInspAlertcolorConverter. A
            // converter result of 2 selects the red setter and 1 the yellow.
            var datas = new double[] { _property.RedAlertTime, _property.YellowAlertTime };

            var rowAlert = new DataTrigger
            {
                Binding = new Binding("CreateDate")
                {
                    Converter = new WaitInspAlertcolorConverter(),
                    ConverterParameter = datas
                },
                Value = 2,
            };
            rowAlert.Setters.Add(new Setter
            {
                Property = Control.ForegroundProperty,
                Value = _property.RedAlert == (Color)ColorConverter.ConvertFromString("#00000000") ? 
                new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F22A25")) : new SolidColorBrush(_property.RedAlert)
            });

            var rowAlert1 = new DataTrigger
            {
                Binding = new Binding("CreateDate")
                {
                    Converter = new WaitInspAlertcolorConverter(),
                    ConverterParameter = datas
                },
                Value = 1,
            };
            rowAlert1.Setters.Add(new Setter
            {
                Property = Control.ForegroundProperty,
                Value = _property.YellowAlert == (Color)ColorConverter.ConvertFromString("#00000000") ?
                new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F7B21E")) : new SolidColorBrush(_property.YellowAlert)
            });

            displayGrid.RowStyle.Triggers.Add(rowAlert);
            displayGrid.RowStyle.Triggers.Add(rowAlert1);
        }

        private void SetInterval(DispatcherTimer timer, TimeInterval timeInv)
        {
            // Any TimePart outside these four cases leaves the timer's interval unchanged.
            switch (timeInv.TimePart)
            {
                case TimePart.H:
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
            var groupIdArr = new List<double>();
            var property = _property.InspGroup;
            // InspGroup holds semicolon-separated group IDs, e.g. "3;7" gives [3, 7]. Null gives
            // an empty list, and an empty or non-numeric part makes double.Parse throw.
            property?.Split(';').ForEach(p => groupIdArr.Add(double.Parse(p)));

            _waittingInspList = AppRuntime.Service.Resolve<IqcBillController>()
                .GetInspDataViewModels(groupIdArr);
            // DataContext is replaced only when it is empty. After that, each scroll tick shows
            // pages from the reloaded list.
            if (displayGrid.DataContext == null)
                displayGrid.DataContext = _waittingInspList;
            displayGrid.SelectedItems.Clear();
        }

        public override void Refresh()
        {
            BindingData();
            // Resetting to 1 makes the next tick show the second page while the current
            // DataContext stays in place.
            _position = 1;
            base.Refresh();
        }

        protected override void OnClose()
        {
            scrollTimer.Stop();
            AppRuntime.EventBus.Unsubscribe<TimerEvent>(this);
            var networkChangeMonitor = AppRuntime.Service.Resolve<INetworkChangeMonitor>();
            networkChangeMonitor.NetworkAvailableEvent -= OnNetworkAvailable;
            networkChangeMonitor.NetworkNotAvailableEvent -= OnNetworkNotAvailable;
            base.OnClose();
        }
    }
}
