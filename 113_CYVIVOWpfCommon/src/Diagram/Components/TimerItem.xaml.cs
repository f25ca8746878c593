/*
 * Hidden timer component that, once run, publishes one TimerEvent on the application event bus at
 * a fixed interval taken from its TimerProperty. OnRun subscribes to the resolved network monitor
 * before it creates and starts the DispatcherTimer. Losing the network stops the timer, and
 * getting it back restarts it. OnClose stops the timer and removes both network handlers.
 */
using CYVIVO.Logging;
using CYVIVO.Wpf.Common.Diagram.Designer;
using System;
using System.Windows;
using System.Windows.Threading;

namespace CYVIVO.Wpf.Common.Diagram.Components
{
    /// <summary>
    /// 定时器
    /// </summary>
    [DesignerIgnore]
    public partial class TimerItem : ComponentItem
    {
        DispatcherTimer _timer;
        Services.INetworkChangeMonitor _networkMonitor;
        private TimerProperty Property { get; set; }

        public TimerItem()
        {
            InitializeComponent();
            Property = this.UseProperty<TimerProperty>();

        }
        protected override void OnClose()
        {
            if (_timer != null)
                _timer.Stop();
            if (_networkMonitor != null)
            {
                _networkMonitor.NetworkAvailableEvent -= OnNetworkAvailable;
                _networkMonitor.NetworkNotAvailableEvent -= OnNetworkNotAvailable;
            }
           
        }
        protected override void OnRun()
        {
            base.OnRun();
            // One event instance is created per run and published again on every tick.
            TimerEvent timerEvent=new TimerEvent();
            this.Visibility = Visibility.Hidden;

            NetworkChangeMonitor();
            _timer = new DispatcherTimer();
            // Example: Hours 0, Minutes 1, Seconds 30 and Milliseconds 0 give a 90-second
            // interval, because the day part is fixed at zero.
            _timer.Interval = new System.TimeSpan(0, Property.Hours, Property.Minutes, Property.Seconds, Property.Milliseconds);
            _timer.Tick += (s, e) =>
            {
                AppRuntime.EventBus.Publish(timerEvent);
            };
            _timer.Start();

        }

        // 监控网络状态变化
        private void NetworkChangeMonitor()
        {
            var svc = AppRuntime.Service.Resolve<Services.INetworkChangeMonitor>();
            _networkMonitor = svc;
            // Removing each handler before adding it keeps it from being attached twice when OnRun
            // runs again on the same service instance.
            svc.NetworkAvailableEvent -= OnNetworkAvailable;
            svc.NetworkAvailableEvent += OnNetworkAvailable;

            // 监控网络事件 NetworkNotAvailableEvent
            svc.NetworkNotAvailableEvent -= OnNetworkNotAvailable;
            svc.NetworkNotAvailableEvent += OnNetworkNotAvailable;
        }

        private void OnNetworkAvailable(object sender, EventArgs e)
        {
            LogManager.Logger.Debug("module NetworkAvailableEvent");
            _timer.Start();
        }

        private void OnNetworkNotAvailable(object sender, EventArgs e)
        {
            LogManager.Logger.Debug("module NetworkNotAvailableEvent");
            _timer.Stop();
        }
    }





}
