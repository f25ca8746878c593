/*
 * Runs work on the thread pool while carrying the caller's ambient state: the principal, InvOrg,
 * the resource culture, both thread cultures and the ClientContext and GlobalContext dictionaries
 * of DistributionContext. WithCurrentThreadContext takes a ThreadContext snapshot on the calling
 * thread at wrap time and returns a delegate that applies it around the action, then puts back
 * whatever the running thread had before. Invoke and InvokeSafe wrap first and then start the task
 * with ExecutionContext flow suppressed, so only the snapshot travels; InvokeSafe sends failures
 * to a handler or the log instead of the task.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using CYVIVO.Context;

namespace CYVIVO.Threading
{
    /// <summary>
    /// 异步与线程上下文帮助方法
    /// </summary>
    public static class AsyncHelper
    {
        /// <summary>
        /// 在限定的毫秒数内执行，超时抛出 TimeoutException
        /// </summary>
        public static void CallWithTimeout(Action action, int timeoutMilliseconds)
        {
            // Task.Wait only stops waiting on timeout; the action keeps running on the pool, and
            // an exception it throws in time reaches the caller wrapped in an AggregateException.
            var task = Task.Run(action);
            if (!task.Wait(timeoutMilliseconds))
                throw new TimeoutException($"调用超过 {timeoutMilliseconds} 毫秒未完成");
        }

        /// <summary>
        /// 把源上下文的键值复制到目标上下文
        /// </summary>
        public static void SyncContext(IDictionary source, IDictionary target)
        {
            // A null dictionary on either side copies nothing; keys already in the target are
            // overwritten and the others kept.
            if (source == null || target == null) return;
            foreach (DictionaryEntry entry in source)
                target[entry.Key] = entry.Value;
        }

        /// <summary>
        /// 包装操作：在执行它的线程上还原当前线程的上下文（用户、库存组织、语言文化、分布上下文）
        /// </summary>
        public static Action WithCurrentThreadContext(Action action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            // Captured here, on the thread that wraps, not on the thread where the delegate later
            // runs.
            var context = ThreadContext.Capture();
            return () =>
            {
                // Disposing puts back the running thread's previous context even when the action
                // throws.
                using (context.Restore())
                {
                    action();
                }
            };
        }

        /// <summary>
        /// 包装有返回值的操作：在执行它的线程上还原当前线程的上下文
        /// </summary>
        public static Func<T> WithCurrentThreadContext<T>(Func<T> func)
        {
            if (func == null) throw new ArgumentNullException(nameof(func));
            var context = ThreadContext.Capture();
            return () =>
            {
                using (context.Restore())
                {
                    return func();
                }
            };
        }

        /// <summary>
        /// 带着当前线程的上下文在后台执行操作
        /// </summary>
        public static Task Invoke(Action action)
        {
            // 后台操作只带上面还原的上下文，不带调用方打开的事务（它的连接不能两处同时用）
            using (ExecutionContext.SuppressFlow())
                return Task.Run(WithCurrentThreadContext(action));
        }

        /// <summary>
        /// 带着当前线程的上下文在后台执行操作；异常不会传给调用方：
        /// 交给 <paramref name="onError"/> 处理，没有处理方法时写入日志
        /// </summary>
        public static Task InvokeSafe(Action action, Action<Exception> onError = null)
        {
            // Checked before the task starts, so a null action throws to the caller rather than
            // reaching onError.
            if (action == null) throw new ArgumentNullException(nameof(action));
            var wrapped = WithCurrentThreadContext(action);
            // Flow is suppressed only after wrapping, so the snapshot still comes from the
            // caller's context; the using ends the suppression when the method returns.
            using var noFlow = ExecutionContext.SuppressFlow();
            return Task.Run(() =>
            {
                try
                {
                    wrapped();
                }
                catch (Exception exc)
                {
                    // A handler that throws is logged in turn, so the failure goes to the log
                    // rather than faulting the task.
                    try
                    {
                        if (onError != null) onError(exc);
                        else AppRuntime.Logger.Error("后台执行失败：" + exc.GetExceptionDetail(), exc);
                    }
                    catch (Exception handlerExc)
                    {
                        AppRuntime.Logger.Error("后台执行的异常处理失败：" + handlerExc.GetExceptionDetail(), handlerExc);
                    }
                }
            });
        }

        /// <summary>
        /// 线程上下文的快照
        /// </summary>
        private sealed class ThreadContext
        {
            private IPrincipal _principal;
            private int? _invOrg;
            private string _culture;
            private CultureInfo _threadCulture;
            private CultureInfo _threadUICulture;
            private HybridDictionary _clientContext;
            private HybridDictionary _globalContext;

            /// <summary>
            /// Both dictionaries are copied, so later changes on the source thread do not reach the
            /// snapshot; a null dictionary becomes an empty one.
            /// </summary>
            public static ThreadContext Capture()
            {
                return new ThreadContext
                {
                    _principal = AppRuntime.Principal,
                    _invOrg = AppRuntime.InvOrg,
                    _culture = AppRuntime.ResourceService.Culture,
                    _threadCulture = CultureInfo.CurrentCulture,
                    _threadUICulture = CultureInfo.CurrentUICulture,
                    _clientContext = Copy(DistributionContext.ClientContext),
                    _globalContext = Copy(DistributionContext.GlobalContext)
                };
            }

            /// <summary>
            /// 在当前线程还原快照，释放时恢复原来的上下文
            /// </summary>
            public IDisposable Restore()
            {
                // The running thread's own state is captured first so the Restorer can put it back
                // after the action.
                var previous = Capture();
                this.Apply();
                return new Restorer(previous);
            }

            /// <summary>
            /// Sets each value that Capture reads; because Apply hands out copies of the snapshot's
            /// dictionaries, one snapshot can be applied any number of times.
            /// </summary>
            private void Apply()
            {
                AppRuntime.Principal = _principal;
                AppRuntime.InvOrg = _invOrg;
                AppRuntime.ResourceService.Culture = _culture;
                CultureInfo.CurrentCulture = _threadCulture;
                CultureInfo.CurrentUICulture = _threadUICulture;
                // 换成快照的副本，不改动别的线程仍在用的字典
                DistributionContext.Replace(Copy(_clientContext), Copy(_globalContext));
            }

            /// <summary>
            /// SyncContext returns early on a null source, so Copy always returns a dictionary.
            /// </summary>
            private static HybridDictionary Copy(HybridDictionary source)
            {
                var copy = new HybridDictionary();
                SyncContext(source, copy);
                return copy;
            }

            private sealed class Restorer : IDisposable
            {
                private ThreadContext _previous;

                public Restorer(ThreadContext previous) { _previous = previous; }

                /// <summary>
                /// Applies the earlier state once; clearing the field makes a second Dispose do
                /// nothing.
                /// </summary>
                public void Dispose()
                {
                    _previous?.Apply();
                    _previous = null;
                }
            }
        }
    }
}
