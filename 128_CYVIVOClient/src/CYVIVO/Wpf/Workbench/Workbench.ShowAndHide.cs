/*
 * Shows pages that have already been built and passes show, hide and visibility changes through to
 * the main window. Hide and Show do nothing without a main window, but the event accessors need
 * one.
 */
using System.Windows;
using CYVIVO.View.Workbench;

namespace CYVIVO.Wpf.Workbench
{
    public partial class Workbench
    {
        /// <summary>显示一个已生成的页：没有打开时加入页签，再切换到它</summary>
        public IViewContent ShowView(IViewContent view)
        {
            // The check stops the same page object from being added twice when it is shown again.
            if (!this.Documents.Items.Contains(view)) this.Documents.Items.Add(view);
            this.Documents.SelectedItem = view;
            return view;
        }

        /// <summary>隐藏主窗口（如重新登录时）</summary>
        public void Hide() => this.MainWindow?.Hide();

        /// <summary>显示主窗口</summary>
        public void Show() => this.MainWindow?.Show();

        /// <summary>主窗口显示或隐藏之后（发送者为主窗口）</summary>
        public event DependencyPropertyChangedEventHandler IsVisibleChanged
        {
            // Handlers attach directly to the window's IsVisibleChanged, so the sender they
            // receive is the window.
            add => this.MainWindow.IsVisibleChanged += value;
            remove => this.MainWindow.IsVisibleChanged -= value;
        }
    }
}
