/*
 * Tracks a nesting depth for each async flow. Each instance adds one when constructed and removes
 * one on its first Dispose. IsDisabled is true while the depth is above zero, so checks come back
 * only once the outermost scope is disposed.
 */
using System;
using System.Threading;

namespace CYVIVO.DataValidation
{
    /// <summary>
    /// 在作用域内关闭数据权限过滤（可嵌套；Dispose 时恢复进入前的状态）。
    /// </summary>
    public sealed class DataPermissionDisabled : IDisposable
    {
        private static readonly AsyncLocal<int> _depth = new AsyncLocal<int>();
        private bool _disposed;

        public DataPermissionDisabled()
        {
            _depth.Value = _depth.Value + 1;
        }

        /// <summary>
        /// 当前执行上下文是否处于关闭数据权限的作用域内
        /// </summary>
        public static bool IsDisabled => _depth.Value > 0;

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            if (_depth.Value > 0) _depth.Value = _depth.Value - 1;
        }
    }
}
