/*
 * A progress window built in code, with a status line, a 0 to 100 progress bar, a scrolling output
 * list and a button in a DockPanel. Run executes the DoWork handlers on a thread-pool thread and
 * writes any exception in red to the output. Then, on the UI thread, it shows a completed or
 * cancelled status and turns the button into a close button. Every progress and output method goes
 * through OnUI, so the worker may call them directly. Cancelling only signals the token, and
 * DoWork must check it itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CYVIVO.Wpf.Controls.WaitProgress
{
    /// <summary>
    /// 带明细的等待窗口：Run 在后台执行 DoWork，其中用 SetProgressText、SetProgress 与 AddOutput 显示进度与输出（可从后台线程调用）；
    /// CanCancel 时“取消”按钮（或关闭窗口）请求取消 CancellationToken
    /// </summary>
    public class WaitDetailsWindow : Window
    {
        /// <summary>
        /// Shared by the button and Closed handlers, and exposed through CancellationToken.
        /// </summary>
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
        private readonly TextBlock _progressText = new TextBlock { Margin = new Thickness(10, 10, 10, 4) };
        private readonly ProgressBar _progress = new ProgressBar { Height = 18, Margin = new Thickness(10, 0, 10, 6), Maximum = 100 };
        private readonly ListBox _output = new ListBox { Margin = new Thickness(10, 0, 10, 6) };
        private readonly Button _cancel = new Button { Content = "取消".L10N(), MinWidth = 80, Margin = new Thickness(10, 0, 10, 10), HorizontalAlignment = HorizontalAlignment.Right };

        public WaitDetailsWindow()
        {
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // WPF refuses an owner window that has never been shown, so the owner is set only
            // while the main window is visible. Otherwise the window opens without an owner.
            if (ClientRuntime.Workbench?.MainWindow?.IsVisible == true) this.Owner = ClientRuntime.Workbench.MainWindow;
            var dock = new DockPanel();
            DockPanel.SetDock(_progressText, System.Windows.Controls.Dock.Top);
            DockPanel.SetDock(_progress, System.Windows.Controls.Dock.Top);
            DockPanel.SetDock(_cancel, System.Windows.Controls.Dock.Bottom);
            dock.Children.Add(_progressText);
            dock.Children.Add(_progress);
            dock.Children.Add(_cancel);
            // The output list is added last, so DockPanel's last-child fill gives it the remaining
            // space.
            dock.Children.Add(_output);
            this.Content = dock;
            _cancel.Click += (s, e) => _cancellation.Cancel();
            // Closing the window mid-run also signals the token.
            this.Closed += (s, e) => _cancellation.Cancel();
        }

        /// <summary>是否可以取消</summary>
        public bool CanCancel
        {
            get => _cancel.Visibility == Visibility.Visible;
            set => _cancel.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>取消的请求</summary>
        public CancellationToken CancellationToken => _cancellation.Token;

        /// <summary>在后台执行的工作</summary>
        public event EventHandler DoWork;

        /// <summary>在后台执行 DoWork；完成后“取消”按钮变为“关闭”</summary>
        public Task Run()
        {
            return Task.Run(() =>
            {
                // Exceptions are caught and written to the output instead of faulting the task, so
                // the continuation runs after both success and failure.
                try { this.DoWork?.Invoke(this, EventArgs.Empty); }
                catch (Exception ex) { this.AddOutput(ex.GetExceptionDetail(), Brushes.Red); }
            }).ContinueWith(t => this.OnUI(() =>
            {
                // The status depends only on whether cancellation was requested. A run that threw
                // but was not cancelled still shows as completed.
                _progressText.Text = (_cancellation.IsCancellationRequested ? "已取消" : "已完成").L10N();
                _cancel.Content = "关闭".L10N();
                // The button is shown even if CanCancel had hidden it, so the window can always be
                // closed.
                _cancel.Visibility = Visibility.Visible;
                // This handler is added next to the earlier cancel handler, so a click now cancels
                // the finished token and closes the window.
                _cancel.Click += (s, e) => this.Close();
            }));
        }

        /// <summary>进度的文字</summary>
        public void SetProgressText(string text) => this.OnUI(() => _progressText.Text = text.L10N());

        /// <summary>进度（0 到 100）</summary>
        public void SetProgress(int percent) => this.OnUI(() => _progress.Value = percent);

        /// <summary>加入一行输出</summary>
        public void AddOutput(string message) => this.AddOutput(message, null);

        /// <summary>以 <paramref name="brush"/> 的颜色加入一行输出</summary>
        public void AddOutput(string message, Brush brush) => this.OnUI(() =>
        {
            var line = new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap };
            if (brush != null) line.Foreground = brush;
            _output.Items.Add(line);
            // Scrolls so that the newest line stays visible.
            _output.ScrollIntoView(line);
        });

        private void OnUI(Action action)
        {
            // On the UI thread the action runs at once. From other threads it is queued with
            // BeginInvoke, so callers do not wait and updates arrive in queue order.
            if (this.Dispatcher.CheckAccess()) action();
            else this.Dispatcher.BeginInvoke(action);
        }
    }
}
