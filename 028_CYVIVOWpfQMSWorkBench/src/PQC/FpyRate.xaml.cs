/*
 * Shows first-pass-yield figures from RateReportController in three labels: the target, the
 * previous month and the current month. Running the component subscribes to network-change events,
 * refreshes once and starts a DispatcherTimer that defaults to 30 seconds. Each tick refreshes
 * again, and network loss and recovery stop and start that same timer. Closing stops the timer and
 * unsubscribes both handlers. FpyProperty exposes the title label and the timer interval as
 * designer properties, so an interval changed there applies to the live timer.
 */
using CYVIVO.QMS.WorkBench;
using CYVIVO.QMS.WorkBench.Common;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using CYVIVO.Wpf.Common.Diagram;
using System.Windows.Threading;
using CYVIVO.Wpf.Common;
using CYVIVO.WorkBenchCommon;
using CYVIVO.Logging;
using CYVIVO.Wpf.Services;
using CYVIVO.Services;

namespace CYVIVO.Wpf.QMS.WorkBench.PQC
{
    [Category("目标管理")]
    public partial class FpyRate : ComponentItem
    {
        /// <summary>
        /// Public so FpyProperty can read and change its interval; the one instance is stopped and
        /// started again rather than replaced.
        /// </summary>
        public DispatcherTimer timer { get; set; } = new DispatcherTimer();

        public FpyRate()
        {
            InitializeComponent();
            // The Tick handler is attached once here, so repeated runs restart the same timer
            // without stacking extra handlers.
            timer.Tick += new EventHandler(Timer_Tick);
            timer.Interval = TimeSpan.FromSeconds(30);
        }

        private void NetworkChangeMonitor()
        {
            var monitor = AppRuntime.Service.Resolve<INetworkChangeMonitor>();
            // Network recovery resumes periodic refresh; loss pauses it. Neither triggers an
            // immediate refresh. Subscribed on each run and released on close.
            monitor.NetworkAvailableEvent -= OnNetworkAvailable;
            // Removing before adding keeps exactly one subscription per handler when OnRun is
            // called more than once; removing a handler that is not attached does nothing.
            monitor.NetworkAvailableEvent += OnNetworkAvailable;
            monitor.NetworkNotAvailableEvent -= OnNetworkNotAvailable;
            monitor.NetworkNotAvailableEvent += OnNetworkNotAvailable;
        }

        private void OnNetworkAvailable(object sender, EventArgs e)
        {
            LogManager.Logger.Debug($"module NetworkAvailableEvent");
            timer.Start();
        }

        private void OnNetworkNotAvailable(object sender, EventArgs e)
        {
            LogManager.Logger.Debug($"module NetworkAvailableEvent");
            timer.Stop();
        }

        protected override void OnRun()
        {
            NetworkChangeMonitor();
            // Refreshing before starting the timer fills the labels at once instead of after the
            // first interval.
            Refresh();
            timer.Start();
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
            // Without these steps, a closed component would keep refreshing and would restart its
            // timer when the network comes back.
            timer.Stop();
            var monitor = AppRuntime.Service.Resolve<INetworkChangeMonitor>();
            monitor.NetworkAvailableEvent -= OnNetworkAvailable;
            monitor.NetworkNotAvailableEvent -= OnNetworkNotAvailable;
        }

        public override void Refresh()
        {
            // The work is only queued on the UI dispatcher, so the controller call and label
            // writes run later on the UI thread, and their exceptions reach the inner
            // CatchRemoteException rather than the caller.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => ExceptionHelper.CatchRemoteException(() =>
            {             
                var controller = AppRuntime.Service.Resolve<RateReportController>();
                var rateArry = controller.GetFpyRate();
                // Elements are read by position as target, previous month and current month, and
                // only the first two get a percent sign appended.
                lbTarget.Content = rateArry[0].ToString() + "%";
                lbPreMonth.Content = rateArry[1].ToString() + "%";
                lbThisMonth.Content = rateArry[2];
            })));

        }
    }

    public class FpyProperty : ComponentProperty<FpyRate>
    {
        [Category("仪表设置")]
        [DisplayName("标题")]
        [Description("标题")]
        public string Title
        {
            get { return Convert.ToString(Item.lbTitle.Content); }
            set { Item.lbTitle.Content = value; }
        }

        [Category("仪表设置")]
        [DisplayName("刷新间隔(秒)")]
        [Description("刷新间隔(s)")]
        public int Interval
        {
            // Convert.ToInt32 rounds fractional seconds to even, for example 2.5 s reads back as
            // 2.
            get { return Convert.ToInt32(Item.timer.Interval.TotalSeconds); }
            set 
            { 
                // Zero or negative values are ignored and the previous interval stays, so setting
                // 0 leaves it at 30 seconds.
                if(value>0)
                    Item.timer.Interval = TimeSpan.FromSeconds(value);
            }
        }
    }
}
