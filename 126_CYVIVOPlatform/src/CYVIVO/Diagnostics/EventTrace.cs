/*
 * Times nested code sections and reports each one to registered listeners when it ends. Start
 * reads the async-local current frame and joins that frame's stack, or begins a new stack. It
 * numbers the new frame from the stack's shared counter and makes it current. Disposing the
 * returned Scope stops its stopwatch, reports to each listener whose CanWrite accepts the section,
 * and then restores the parent frame. Listeners are kept in an array that is replaced under a
 * lock, so Dispose reads a snapshot without locking.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace CYVIVO.Diagnostics
{
    /// <summary>
    /// 事件追踪的监听者：每个追踪段结束时，对 <see cref="CanWrite"/> 为真的段调用 <see cref="Write"/>
    /// </summary>
    public abstract class EventTraceListener
    {
        /// <summary>
        /// 是否记录这一段
        /// </summary>
        /// <param name="target">段的名称，如 "Submitting"</param>
        /// <param name="context">段的对象，如命令、事件、请求</param>
        public abstract bool CanWrite(string target, object context);

        /// <summary>
        /// 记录这一段；在被追踪的线程上调用，此时 <see cref="EventTrace.StackKey"/> 等仍是这一段的值
        /// </summary>
        /// <param name="elapsed">段的耗时（毫秒）</param>
        public abstract void Write(string target, object context, long elapsed);
    }

    /// <summary>
    /// 事件追踪：<c>using (EventTrace.Start("名称", 对象)) { ... }</c> 量出一段的耗时，结束时交给各监听者。
    /// 嵌套的段属于同一个调用栈：共用 <see cref="StackKey"/>，<see cref="StackIndex"/> 按开始顺序编号，<see cref="StackLevel"/> 为嵌套深度（最外层为 0）。
    /// </summary>
    public static class EventTrace
    {
        private sealed class Stack
        {
            public readonly string Key = Guid.NewGuid().ToString("N");
            /// <summary>
            /// Shared by all frames of one stack and raised with Interlocked, so concurrent Starts
            /// on the same stack still get distinct indexes.
            /// </summary>
            public int Counter;
        }

        private sealed class Frame
        {
            public Stack Stack;
            public int Index;
            public int Level;
            /// <summary>
            /// Dispose makes the parent current again; it is null for the outermost section.
            /// </summary>
            public Frame Parent;
        }

        /// <summary>
        /// The value flows into async calls, but a section started in a child flow does not become
        /// current in its caller.
        /// </summary>
        private static readonly AsyncLocal<Frame> _current = new AsyncLocal<Frame>();
        private static readonly object _lock = new object();
        /// <summary>
        /// The array is replaced as a whole and never changed in place, so readers need no lock.
        /// </summary>
        private static EventTraceListener[] _listeners = new EventTraceListener[0];

        /// <summary>
        /// 当前调用栈的标识；不在追踪段中时为 null
        /// </summary>
        public static string StackKey => _current.Value?.Stack.Key;

        /// <summary>
        /// 当前段在调用栈中的序号（从 0 起，按开始顺序）
        /// </summary>
        public static int StackIndex => _current.Value?.Index ?? 0;

        /// <summary>
        /// 当前段的嵌套深度（最外层为 0）
        /// </summary>
        public static int StackLevel => _current.Value?.Level ?? 0;

        /// <summary>
        /// 已加入的监听者
        /// </summary>
        public static IReadOnlyList<EventTraceListener> Listeners => _listeners;

        public static void AddListener(EventTraceListener listener)
        {
            if (listener == null) throw new ArgumentNullException(nameof(listener));
            lock (_lock)
            {
                // Duplicates are allowed; a listener added twice is called twice.
                var list = new List<EventTraceListener>(_listeners) { listener };
                _listeners = list.ToArray();
            }
        }

        public static void RemoveListener(EventTraceListener listener)
        {
            lock (_lock)
            {
                var list = new List<EventTraceListener>(_listeners);
                // Remove drops only the first match; an unknown listener leaves the list as it
                // was.
                list.Remove(listener);
                _listeners = list.ToArray();
            }
        }

        /// <summary>
        /// 开始一段追踪；释放返回的对象时结束并通知监听者
        /// </summary>
        public static IDisposable Start(string target, object context)
        {
            var parent = _current.Value;
            var stack = parent?.Stack ?? new Stack();
            // Example: an outer Start gives Index 0, Level 0. A nested Start gives Index 1, Level
            // 1. After it ends, a second nested Start gives Index 2, Level 1.
            var frame = new Frame
            {
                Stack = stack,
                Index = Interlocked.Increment(ref stack.Counter) - 1,
                Level = parent == null ? 0 : parent.Level + 1,
                Parent = parent
            };
            _current.Value = frame;
            return new Scope(target, context, frame);
        }

        private sealed class Scope : IDisposable
        {
            private readonly string _target;
            private readonly object _context;
            private readonly Frame _frame;
            /// <summary>
            /// Timing starts when the Scope is built, right after the frame becomes current.
            /// </summary>
            private readonly Stopwatch _watch = Stopwatch.StartNew();
            private bool _disposed;

            public Scope(string target, object context, Frame frame)
            {
                _target = target;
                _context = context;
                _frame = frame;
            }

            public void Dispose()
            {
                if (_disposed) return;
                _disposed = true;
                _watch.Stop();
                try
                {
                    // Listeners run while this frame is still current, so StackKey, StackIndex and
                    // StackLevel report this section's values inside Write.
                    foreach (var listener in _listeners)
                    {
                        try
                        {
                            // Each listener runs inside its own try, so a failing listener is
                            // logged and the rest still run.
                            if (listener.CanWrite(_target, _context))
                                listener.Write(_target, _context, _watch.ElapsedMilliseconds);
                        }
                        catch (Exception ex)
                        {
                            // 监听者的错误只记日志，不影响被追踪的操作
                            AppRuntime.Logger?.Error("事件追踪监听者出错：" + _target, ex);
                        }
                    }
                }
                finally
                {
                    // Runs even if reporting fails. If sections are disposed out of order, current
                    // becomes this section's parent, not the innermost section's.
                    _current.Value = _frame.Parent;
                }
            }
        }
    }
}
