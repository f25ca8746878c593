using System;
using System.Threading;

namespace CYVIVO.ComponentModel
{
    /// <summary>
    /// 释放时执行一个操作的对象（只执行一次），用于 using 块的作用域
    /// </summary>
    public sealed class Disposable : IDisposable
    {
        private Action _dispose;

        private Disposable(Action dispose)
        {
            _dispose = dispose;
        }

        /// <summary>
        /// 创建释放时执行 <paramref name="dispose"/> 的对象
        /// </summary>
        public static IDisposable Create(Action dispose) => new Disposable(dispose);

        /// <summary>
        /// 什么也不做的对象
        /// </summary>
        public static IDisposable Empty => new Disposable(null);

        public void Dispose() => Interlocked.Exchange(ref _dispose, null)?.Invoke();
    }
}
