/*
 * Wraps the UI dispatcher, which is the application's dispatcher or, when there is no WPF
 * application, the calling thread's own. The InvokeIfRequired overloads run the delegate inline on
 * the UI thread and otherwise block until the dispatcher has run it; InvokeAsync only queues it.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 界面线程（应用的 Dispatcher）：界面元素只能在它上面创建与修改
    /// </summary>
    public partial class MainThread
    {
        /// <summary>界面线程的 Dispatcher（没有 WPF 应用时为当前线程的）</summary>
        public Dispatcher Dispatcher => Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;

        /// <summary>当前是否在界面线程上</summary>
        public bool IsCurrent => this.Dispatcher.CheckAccess();

        /// <summary>在界面线程上执行：已在界面线程上时直接执行，否则等它执行完</summary>
        public void InvokeIfRequired(Action action)
        {
            // Both branches finish the action before returning, so the caller can use its effects
            // right away.
            if (this.IsCurrent) action();
            else this.Dispatcher.Invoke(action);
        }

        /// <summary>在界面线程上执行并返回结果</summary>
        public T InvokeIfRequired<T>(Func<T> func) => this.IsCurrent ? func() : this.Dispatcher.Invoke(func);

        /// <summary>排到界面线程上稍后执行</summary>
        public Task InvokeAsync(Action action) => this.Dispatcher.InvokeAsync(action).Task;

        /// <summary>在界面线程上执行，等它执行完</summary>
        public void Invoke(Action action) => this.InvokeIfRequired(action);
    }
}
