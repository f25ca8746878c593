/*
 * Declares how the client shows messages and asks questions, and implements it with WPF message
 * boxes plus a small topmost window that closes itself. Every box is shown through the main thread
 * helper, so a caller on any thread blocks until the user answers. Captions fall back to localized
 * defaults.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 向用户显示消息与提问
    /// </summary>
    public interface IMessageService
    {
        void ShowMessage(string message, string caption = null);
        void ShowWarning(string message, string caption = null);
        void ShowError(string message, string caption = null);
        void ShowException(Exception exception);
        bool AskQuestion(string message, string caption = null);

        /// <summary>显示一会儿就自动关闭的消息（<paramref name="seconds"/> 秒）</summary>
        void ShowInstantMessage(string message, string caption = null, int seconds = 3);

        /// <summary>显示一会儿就自动关闭的消息，带图标</summary>
        void ShowInstantMessage(string message, string caption, MessageBoxImage image);
    }

    /// <summary>
    /// 消息框：WPF 的 MessageBox，自动关闭的消息是一个到时关闭的小窗口；都在界面线程上显示
    /// </summary>
    public class MessageService : IMessageService
    {
        /// <summary>
        /// Only the fallback is localized; a caption that is passed in is shown as given.
        /// </summary>
        private static string Caption(string caption, string fallback) => caption.IsNullOrEmpty() ? fallback.L10N() : caption;

        public void ShowMessage(string message, string caption = null)
            => Show(message, Caption(caption, "提示"), MessageBoxButton.OK, MessageBoxImage.Information);

        public void ShowWarning(string message, string caption = null)
            => Show(message, Caption(caption, "警告"), MessageBoxButton.OK, MessageBoxImage.Warning);

        public void ShowError(string message, string caption = null)
            => Show(message, Caption(caption, "错误"), MessageBoxButton.OK, MessageBoxImage.Error);

        public void ShowException(Exception exception)
        {
            // The full exception is logged before unwrapping, so the log keeps the wrapper types.
            AppRuntime.Logger.Error("客户端操作失败", exception);
            // Peels off TargetInvocationException and AggregateException layers until it reaches
            // another type or an exception with no inner one. An AggregateException wrapping a
            // TargetInvocationException that wraps an error shows that error's message.
            var inner = exception;
            while (inner.InnerException != null && (inner is System.Reflection.TargetInvocationException || inner is AggregateException)) inner = inner.InnerException;
            this.ShowError(inner.Message);
        }

        /// <summary>
        /// Only a Yes answer returns true.
        /// </summary>
        public bool AskQuestion(string message, string caption = null)
            => Show(message, Caption(caption, "请确认"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;

        /// <summary>
        /// The plain overloads use the information icon, and the icon overload uses 3 seconds.
        /// </summary>
        public void ShowInstantMessage(string message, string caption = null, int seconds = 3)
            => this.ShowInstantMessage(message, caption, MessageBoxImage.Information, seconds);

        public void ShowInstantMessage(string message, string caption, MessageBoxImage image)
            => this.ShowInstantMessage(message, caption, image, 3);

        private void ShowInstantMessage(string message, string caption, MessageBoxImage image, int seconds)
        {
            ClientRuntime.MainThread.InvokeIfRequired(() =>
            {
                var window = new Window
                {
                    Title = Caption(caption, "提示"),
                    Content = new System.Windows.Controls.TextBlock { Text = message, Margin = new Thickness(24), TextWrapping = TextWrapping.Wrap },
                    SizeToContent = SizeToContent.WidthAndHeight,
                    MaxWidth = 600,
                    ShowInTaskbar = false,
                    Topmost = true,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                // The duration is at least one second, so 0 or negative seconds give a one-second
                // message.
                var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(Math.Max(1, seconds)) };
                timer.Tick += (s, e) => { timer.Stop(); window.Close(); };
                // The countdown starts once the window has loaded, not when it is created. Show
                // returns at once, so the caller does not wait.
                window.Loaded += (s, e) => timer.Start();
                window.Show();
            });
        }

        private static MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            var result = MessageBoxResult.None;
            // Dispatching synchronously is what lets result be read right after this call.
            ClientRuntime.MainThread.InvokeIfRequired(() =>
            {
                var owner = ClientRuntime.Workbench?.MainWindow;
                // The main window owns the box only when it is visible; otherwise the box has no
                // owner.
                result = owner != null && owner.IsVisible
                    ? MessageBox.Show(owner, message, caption, button, image)
                    : MessageBox.Show(message, caption, button, image);
            });
            return result;
        }
    }
}
