/*
 * AllowClose is a dependency property that defaults to true, so it can be set from XAML, styles or
 * bindings; the header's close button binds its Visibility to it.
 */
using System.Windows;

namespace CYVIVO.Wpf.Workbench
{
    public partial class DocumentPage
    {
        /// <summary>页是否可以关闭（不可以时没有关闭按钮）</summary>
        public static readonly DependencyProperty AllowCloseProperty = DependencyProperty.Register(nameof(AllowClose), typeof(bool), typeof(DocumentPage), new PropertyMetadata(true));

        /// <summary>页是否可以关闭（不可以时没有关闭按钮）</summary>
        public bool AllowClose
        {
            get => (bool)this.GetValue(AllowCloseProperty);
            set => this.SetValue(AllowCloseProperty, value);
        }
    }
}
