/*
 * Raises Closing with a fresh CancelEventArgs and returns true unless Cancel is still set after
 * all handlers ran; with no handlers, it returns true.
 */
using System.ComponentModel;

namespace CYVIVO.Wpf.Workbench
{
    public partial class DocumentPage
    {
        /// <summary>页关闭之前（设置 Cancel 不关闭）</summary>
        public event CancelEventHandler Closing;

        /// <summary>发出 Closing；页可以关闭时为真</summary>
        internal bool OnClosing()
        {
            var args = new CancelEventArgs();
            this.Closing?.Invoke(this, args);
            return !args.Cancel;
        }
    }
}
