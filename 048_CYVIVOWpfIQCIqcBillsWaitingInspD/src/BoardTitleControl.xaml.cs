/*
 * Shows the database server's clock in a dashboard title, refreshed every second, and pauses the
 * refresh while the network is down. The constructor subscribes to the network monitor and starts
 * a one-second timer. Unloaded stops the timer and detaches the handlers, and a later Loaded
 * resubscribes and restarts it. The monitoring flag pairs each attach with exactly one detach.
 * Each tick reads the time from the IqcBill repository and writes it into the dateTime label.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using CYVIVO.Domain;
using CYVIVO.IQC.IqcBills;
using CYVIVO.Logging;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.QMS.Common.Editors;
using CYVIVO.Wpf.Services;
using CYVIVO.WorkBenchCommon;

namespace CYVIVO.Wpf.IQC.IqcBills.WaitingInspDashBoards
{
    /// <summary>
    /// BoardTitleControl 的交互逻辑
    /// </summary>
    [System.ComponentModel.Category("质量")]
    public partial class BoardTitleControl : ComponentItem
    {
        private DispatcherTimer timer = new DispatcherTimer();
        private INetworkChangeMonitor networkMonitor;
        /// <summary>
        /// True while handlers are attached to networkMonitor. The first Loaded after construction
        /// finds it set and returns, so no second subscription is made.
        /// </summary>
        private bool monitoring;
        public BoardTitleControl()
        {
            InitializeComponent();
            NetworkChangeMonitor();
            timer.Tick += Timer_Tick;
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Start();
            Loaded += BoardTitleControl_Loaded;
            Unloaded += BoardTitleControl_Unloaded;
        }

        private void BoardTitleControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (monitoring) return;
            NetworkChangeMonitor();
            timer.Start();
        }

        private void BoardTitleControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (!monitoring) return;
            monitoring = false;
            timer.Stop();
            // Detaching from the stored instance removes the handlers that NetworkChangeMonitor
            // added to that same instance.
            networkMonitor.NetworkAvailableEvent -= OnNetworkAvailable;
            networkMonitor.NetworkNotAvailableEvent -= OnNetworkNotAvailable;
        }

        private void OnNetworkAvailable(object sender, EventArgs e)
        {
            LogManager.Logger.Debug("module NetworkAvailableEvent");
            timer.Start();
        }

        private void OnNetworkNotAvailable(object sender, EventArgs e)
        {
            LogManager.Logger.Debug("module NetworkAvailableEvent");
            timer.Stop();
        }

        /// <summary>
        /// 监听网络变化
        /// </summary>
        private void NetworkChangeMonitor()
        {
            var networkChangeMonitor = AppRuntime.Service.Resolve<INetworkChangeMonitor>();
            // Stored so that Unloaded detaches from the instance this call attached to.
            networkMonitor = networkChangeMonitor;
            monitoring = true;
            networkChangeMonitor.NetworkAvailableEvent += OnNetworkAvailable;
            networkChangeMonitor.NetworkNotAvailableEvent += OnNetworkNotAvailable;
        }
        
        private void Timer_Tick(object sender, EventArgs e)
        {
            ExceptionHelper.CatchRemoteException(()=> {
                var date = RepositoryFactory.Find<IqcBill>().GetDbTime();
                // The time comes from the database rather than the local clock, formatted as
                // year/month/day with a 24-hour time.
                dateTime.Content = date.ToString("yyyy/MM/dd HH:mm:ss");
            });
        }
    }
}
