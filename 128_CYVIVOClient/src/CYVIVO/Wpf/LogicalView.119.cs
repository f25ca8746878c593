using System;

namespace CYVIVO.Wpf
{
    public abstract partial class LogicalView
    {
        /// <summary>视图所在的页关闭之后</summary>
        public event EventHandler Closed;

        /// <summary>发出 Closed（视图所在的页关闭之后）</summary>
        internal void OnClosed() => this.Closed?.Invoke(this, EventArgs.Empty);
    }
}
