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
        /// <summary>
        /// The timer runs on the UI thread, so the tick can set the label directly without
        /// marshalling.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();
        public BoardTitleControl()
        {
            InitializeComponent();
            // Network handlers are attached before the first Start, so an outage reported later
            // stops the clock.
            NetworkChangeMonitor();
            timer.Tick += Timer_Tick;
            // The server time is fetched once a second, which is one repository round trip per
            // second per board.
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Start();
        }

        /// <summary>
        /// 监听网络变化
        /// </summary>
        private void NetworkChangeMonitor()
        {
            var log = LogManager.Logger;
            var networkChangeMonitor = AppRuntime.Service.Resolve<INetworkChangeMonitor>();
            // The clock resumes on reconnect and stops on disconnect, so the label keeps its last
            // value while the network is down.
            networkChangeMonitor.NetworkAvailableEvent += delegate(object sender, EventArgs e)
            {
                log.Debug("module NetworkAvailableEvent");
                timer.Start();
            };
            networkChangeMonitor.NetworkNotAvailableEvent += delegate(object sender, EventArgs e)
            {
                log.Debug("module NetworkAvailableEvent");
                timer.Stop();
            };
        }
        
        private void Timer_Tick(object sender, EventArgs e)
        {
            // A remote failure on one tick is handled by the helper and the next tick tries again
            // after one second.
            ExceptionHelper.CatchRemoteException(()=> {
                var date = RepositoryFactory.Find<IqcBill>().GetDbTime();
                dateTime.Content = date.ToString("yyyy/MM/dd HH:mm:ss");
            });
        }
    }
}
