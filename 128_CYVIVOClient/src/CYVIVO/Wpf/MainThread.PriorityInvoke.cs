using System;
using System.Windows.Threading;

namespace CYVIVO.Wpf
{
    public partial class MainThread
    {
        /// <summary>在界面线程上按优先级排队执行（在优先级更高的界面工作之后）</summary>
        public void InvokeIfRequired(Action action, DispatcherPriority priority) => this.Dispatcher.BeginInvoke(action, priority);
    }
}
