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
        private readonly TextBlock _text = new TextBlock { Margin = new Thickness(10), TextWrapping = TextWrapping.Wrap, HorizontalAlignment = HorizontalAlignment.Center };

        public WaitDialog()
        {
            this.SizeToContent = SizeToContent.Height;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var panel = new StackPanel();
            panel.Children.Add(_text);
            panel.Children.Add(new ProgressBarEdit { Height = 20, Margin = new Thickness(10), StyleSettings = new ProgressBarMarqueeStyleSettings() });
            this.Content = new ContentControl { Content = panel, BorderThickness = new Thickness(1) };
        }

        /// <summary>提示文字</summary>
        public string Text
        {
            get => _text.Text;
            set => _text.Text = value;
        }
    }
}
