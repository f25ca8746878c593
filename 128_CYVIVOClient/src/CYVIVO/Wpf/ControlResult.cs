/*
 * Pair returned by UI generation: the root WPF element and the logical view behind it. Both
 * references are fixed at construction and cannot be reassigned.
 */
using System.Windows;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// UI 模板生成的界面：界面的控件与它的主视图
    /// </summary>
    public class ControlResult
    {
        public ControlResult(FrameworkElement control, LogicalView mainView)
        {
            this.Control = control;
            this.MainView = mainView;
        }

        /// <summary>界面的控件</summary>
        public FrameworkElement Control { get; }

        /// <summary>主视图</summary>
        public LogicalView MainView { get; }
    }
}
