/*
 * A tab page whose header holds the title text and a close button. It is created either by
 * Workbench.ShowView, which passes the key and the workbench, or by a XAML subclass through the
 * protected constructor. The close button asks a workbench to close the page by its ViewId, so the
 * ViewId must match the key the page was opened under.
 */
using System.Windows;
using System.Windows.Controls;
using CYVIVO.View.Workbench;

namespace CYVIVO.Wpf.Workbench
{
    /// <summary>
    /// 工作台中的一页（主窗口页签中的一项）：标题带关闭按钮，内容为模块或命令打开的界面
    /// </summary>
    public partial class DocumentPage : TabItem, IViewContent
    {
        private readonly TextBlock _title = new TextBlock { VerticalAlignment = VerticalAlignment.Center };

        private readonly Workbench _workbench;

        /// <summary>
        /// Chains to the protected constructor so that both kinds of page get the same header.
        /// </summary>
        public DocumentPage(string viewId, Workbench workbench) : this()
        {
            this.ViewId = viewId;
            _workbench = workbench;
        }

        /// <summary>自己生成内容的页（XAML 中的页），ViewId 由它设置；关闭按钮关闭客户端工作台中的它</summary>
        protected DocumentPage()
        {
            var close = new Button { Content = "×", Margin = new Thickness(6, 0, 0, 0), Padding = new Thickness(4, 0, 4, 0), BorderThickness = new Thickness(0), Background = null };
            // BooleanToVisibilityConverter collapses the button when AllowClose is false; it only
            // hides the button and does not stop Close calls made in code.
            close.SetBinding(VisibilityProperty, new System.Windows.Data.Binding(nameof(AllowClose)) { Source = this, Converter = new BooleanToVisibilityConverter() });
            // A page built by the protected constructor has no _workbench, so closing goes to the
            // globally registered ClientRuntime.Workbench instead.
            close.Click += (s, e) => ((IWorkbench)_workbench ?? ClientRuntime.Workbench).Close(this.ViewId);
            var header = new StackPanel { Orientation = Orientation.Horizontal };
            header.Children.Add(_title);
            header.Children.Add(close);
            this.Header = header;
        }

        public string ViewId { get; protected set; }

        public string Title
        {
            get => _title.Text;
            set => _title.Text = value;
        }

        /// <summary>页的内容</summary>
        public new FrameworkElement Content
        {
            get => base.Content as FrameworkElement;
            set => base.Content = value;
        }

        /// <summary>页的主视图（内容由 UI 模板生成时）</summary>
        public LogicalView MainView { get; set; }
    }
}
