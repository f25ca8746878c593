/*
 * Displays how many improvement items are closed out of the total, with a rate label and two
 * series values, and keeps them current while the chart runs. OnRun marks the chart running,
 * refreshes at once and starts a 30-second DispatcherTimer, and each tick refreshes again. OnClose
 * clears the running flag and stops the timer. Network events stop the timer when the network
 * drops and restart it only while the flag is set. ClosedRateProperty exposes the title and
 * refresh interval as editable properties.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading.Tasks;

using CYVIVO.Logging;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.Services;
using CYVIVO.WorkBenchCommon;
using CYVIVO.MI.QMS.WorkBench.Report_Improvement;

namespace CYVIVO.Wpf.MI.QMS.WorkBench.Report_Improvement
{
    /// <summary>
    /// 改善及其通报闭环率
    /// </summary>
    [Category("目标管理")]
    public partial class ImprovementReportChart
    {
        #region 属性
        public DispatcherTimer timer { get; set; } = new DispatcherTimer();
        private bool isRunning;
        #endregion

        public ImprovementReportChart()
        {
            this.InitializeComponent();
            // The font size scales with work-area width against a 1920 baseline, so a work area
            // 1280 wide gives 20 × 1280/1920 ≈ 13.3.
            var width = SystemParameters.WorkArea.Width;
            var rate = width / 1920d;
            this.lbRate.FontSize = 20d * rate;
            //监控后台通知
            this.NetworkChangeMonitor();
            //初始化计时器
            this.timer.Tick += Timer_Tick;
            this.timer.Interval = TimeSpan.FromSeconds(30);
        }

        #region 网络自动处理
        /// <summary>
        /// Network change monitor.
        /// </summary>
        private void NetworkChangeMonitor()
        {
            var log = LogManager.Logger;
            var networkChangeMonitor = AppRuntime.Service.Resolve<INetworkChangeMonitor>();

            networkChangeMonitor.NetworkAvailableEvent += (s, e) =>
            {
                log.Debug($"module NetworkAvailableEvent");
                // Without this check, a reconnect would restart the timer of a chart that was
                // never run or is already closed.
                if (this.isRunning)
                    this.timer.Start();
            };

            networkChangeMonitor.NetworkNotAvailableEvent += (s, e) =>
            {
                log.Debug($"module NetworkAvailableEvent");
                this.timer.Stop();
            };
        }
        #endregion

        protected override void OnRun()
        {
            this.isRunning = true;
            this.Refresh();
            this.timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Refresh only starts the fetch, so errors from the remote call surface later, inside
            // the continuation's own wrapper, rather than here.
            ExceptionHelper.CatchRemoteException(() =>
            {
                this.Refresh();
            });
        }

        protected override void OnClose()
        {
            base.OnClose();
            this.isRunning = false;
            this.timer.Stop();
        }

        public override void Refresh()
        {
            // The remote call runs on a worker thread; the label and series-point updates
            // happen on the UI thread.
            var fetch = Task.Run(() => AppRuntime.Service.Resolve<ImprovementReportController>().GetClosedRate());
            fetch.ContinueWith(t => System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
              ExceptionHelper.CatchRemoteException(() =>
              {
                var total = 0d;
                var closed = 0d;
                var rate = 0d;
                // GetResult rethrows a failed fetch's original exception here, inside the wrapper,
                // rather than at the Task.Run call.
                var report = t.GetAwaiter().GetResult();
                if (report != null)
                {
                    total = Convert.ToDouble(report.TotalQty);
                    closed = Convert.ToDouble(report.QualifiedQty);
                    // A zero total gives a rate of 0 instead of dividing by zero; otherwise, for
                    // example, 37 closed of 40 gives 92.5.
                    rate = total == 0 ? 0 : Math.Round(closed / total * 100, 1);
                }
                this.lbTotal.Content = total;
                this.lbClosed.Content = closed;
                this.series1.Value = closed;
                // The second series holds the open remainder, so the two values together add up to
                // the total.
                this.series2.Value = total - closed;
                this.lbRate.Content = rate.ToString() + "%";
              });
            })));
        }
    }

    public class ClosedRateProperty : ComponentProperty<ImprovementReportChart>
    {
        [Category("仪表设置"), DisplayName("标题"), Description("标题")]
        public string Title
        {
            get { return Convert.ToString(this.Item.lbTitle.Content); }
            set { this.Item.lbTitle.Content = value; }
        }

        [Category("仪表设置"), DisplayName("刷新间隔(秒)"), Description("刷新间隔(s)")]
        public int Interval
        {
            get { return Convert.ToInt32(this.Item.timer.Interval.TotalSeconds); }
            set
            {
                // Zero or negative values are ignored and the previous interval stays. The getter
                // converts the total seconds back to a whole number.
                if (value > 0)
                    this.Item.timer.Interval = TimeSpan.FromSeconds(value);
            }
        }
    }
}
