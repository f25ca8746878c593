/*
 * Shows a customer complaint panel whose three labels come from RateReportController. The panel
 * loads once when it starts running, then again on each tick of a timer that fires every 30
 * seconds by default. Network availability events start and stop that timer, and OnClose stops it
 * and unsubscribes. CustomerComplaintProperty exposes the panel's title and refresh interval as
 * editable properties that write straight to the panel's controls.
 */
using CYVIVO.QMS.WorkBench.Common;
using CYVIVO.Wpf.Common.Diagram;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using CYVIVO.WorkBenchCommon;
using CYVIVO.Wpf.Services;
using CYVIVO.Logging;

namespace CYVIVO.Wpf.QMS.WorkBench.RIS
{
    [Category("目标管理")]
    public partial class CustomerComplaintRate : ComponentItem
    {
        public DispatcherTimer timer
        {
            get;
            set;
        } = new DispatcherTimer();

        public CustomerComplaintRate()
        {
            InitializeComponent();

            this.timer.Tick += Timer_Tick;
            // The 30-second default can be changed later through
            // CustomerComplaintProperty.Interval.
            this.timer.Interval = TimeSpan.FromSeconds(30);
        }

        // Subscribed on each run and released on close, so a closed panel is not restarted or
        // kept referenced by the monitor.
        private void NetworkChangeMonitor()
        {
            var netMonitor = AppRuntime.Service.Resolve<INetworkChangeMonitor>();

            // Removing the handler before adding it means a repeated OnRun leaves exactly one
            // handler subscribed, not two.
            netMonitor.NetworkAvailableEvent -= OnNetworkAvailable;
            netMonitor.NetworkAvailableEvent += OnNetworkAvailable;

            netMonitor.NetworkNotAvailableEvent -= OnNetworkNotAvailable;
            netMonitor.NetworkNotAvailableEvent += OnNetworkNotAvailable;
        }

        private void OnNetworkAvailable(object sender, EventArgs e)
        {
            LogManager.Logger.Debug("module NetworkAvailableEvent");
            // Restarting the timer starts a fresh interval, so the next refresh comes one interval
            // after the network returns, not immediately.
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
            // The first refresh is queued right away, and the timer's first tick follows one
            // interval later.
            Refresh();
            this.timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The queued work in Refresh has its own wrapper, since it runs after this one has
            // returned.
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
            // BeginInvoke queues the work on the UI thread and returns at once, so Refresh comes
            // back before any data is loaded. Labels are updated only on that thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => ExceptionHelper.CatchRemoteException(() =>
            {
                // The result must have at least three entries: index 0 goes to the total, 1 to the
                // previous month and 2 to this month.
                var data = AppRuntime.Service.Resolve<RateReportController>().GetCustomerComplaintRate();
                this.lbTotal.Content = data[0].ToString();
                this.lbPreMonth.Content = data[1].ToString();
                this.lbThisMonth.Content = data[2].ToString();
            })));
        }


    }

    public class CustomerComplaintProperty : ComponentProperty<CustomerComplaintRate>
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
                // Whole seconds are reported. A fractional interval is rounded by Convert.ToInt32,
                // so 2.5 s shows as 2.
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
