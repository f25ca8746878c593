/*
 * A wait window with a text line above a DevExpress progress bar. The bar starts in marquee style
 * and switches to a percentage bar once ProgressValue is set.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;

namespace CYVIVO.Wpf.Controls.WaitProgress
{
    /// <summary>
    /// 等待对话框：显示提示文字（Text）与进度条；工作完成后由调用者关闭（DialogResult 或 Close）
    /// </summary>
    public class WaitDialog : Window
    {
        /// <summary>
        /// The marquee style animates without a value until a progress value arrives.
        /// </summary>
        private readonly ProgressBarEdit _progress = new ProgressBarEdit { Height = 20, Margin = new Thickness(10), StyleSettings = new ProgressBarMarqueeStyleSettings() };
        private readonly TextBlock _text = new TextBlock { Margin = new Thickness(10), TextWrapping = TextWrapping.Wrap, HorizontalAlignment = HorizontalAlignment.Center };

        public WaitDialog()
        {
            // The height follows the content, so long wrapped text makes the window taller.
            this.SizeToContent = SizeToContent.Height;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var panel = new StackPanel();
            panel.Children.Add(_text);
            panel.Children.Add(_progress);
            this.Content = new ContentControl { Content = panel, BorderThickness = new Thickness(1) };
        }

        /// <summary>提示文字</summary>
        public string Text
        {
            // Text touches the TextBlock directly, so unlike ProgressValue it must be used on the
            // UI thread.
            get => _text.Text;
            set => _text.Text = value;
        }

        /// <summary>进度（可从其他线程设置）：设置后进度条显示百分比</summary>
        public ProgressValue ProgressValue
        {
            // ProgressValue is write-only and is marshalled with BeginInvoke, so any thread can
            // set it without waiting.
            set => this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // Replacing the style settings ends the marquee on the first set. A null value
                // shows 0.
                _progress.StyleSettings = new ProgressBarStyleSettings();
                _progress.Value = value?.Percent ?? 0;
            }));
        }
    }

    /// <summary>等待对话框的进度</summary>
    public class ProgressValue
    {
        /// <summary>百分比（0～100）</summary>
        public double Percent { get; set; }
    }
}
