/*
 * Each run calls Refresh, which replaces the DataContext with a freshly built view model and then
 * asks the chart control to update its data. SetTimerInterval adds a DispatcherTimer that repeats
 * this on the UI thread, and OnClose stops that timer.
 */
using System;
using System.Windows.Threading;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchChartBase.ViewModels;
using DevExpress.Xpf.Charts;

namespace CYVIVO.Wpf.WorkBenchChartBase.Commons
{
    /// <summary>
    /// 工作台图表的基类：一个组件，内容是图表控件（_control）；子类建图（InitControl），BuildDataContext 取数据，
    /// 给出标题和预警级别（作为 DataContext）。组件运行时取一次数据，按 SetTimerInterval 的间隔（秒）再取。
    /// </summary>
    public abstract class ReportChartBase : ComponentItem, IChart
    {
        protected ChartControl _control;

        private DispatcherTimer _timer;

        /// <summary>
        /// InitControl is virtual and is called from this constructor. A subclass override
        /// therefore runs before the subclass constructor body, and it can rely only on field
        /// initializers.
        /// </summary>
        protected ReportChartBase()
        {
            InitControl();
        }

        /// <summary>
        /// 建图表控件，放进组件。
        /// </summary>
        protected virtual void InitControl()
        {
            _control = new ChartControl();
            _control.Legend = CreateLegend();
            Content = _control;
        }

        protected virtual Legend CreateLegend()
        {
            return new Legend();
        }

        protected abstract BaseChartViewModel BuildDataContext();

        protected override void OnRun()
        {
            base.OnRun();
            Refresh();
        }

        public override void Refresh()
        {
            DataContext = BuildDataContext();
            _control.UpdateData();
        }

        protected override void OnClose()
        {
            _timer?.Stop();
            base.OnClose();
        }

        public void SetTimerInterval(double timeSpan)
        {
            // Any earlier timer is stopped first, so at most one timer drives refreshes. An
            // interval of zero or less leaves periodic refresh off. For example, 30 refreshes the
            // chart every 30 seconds.
            _timer?.Stop();
            if (timeSpan <= 0) return;
            _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(timeSpan) };
            _timer.Tick += (s, e) => Refresh();
            _timer.Start();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
