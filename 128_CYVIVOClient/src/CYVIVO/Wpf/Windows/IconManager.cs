using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Windows
{
    /// <summary>
    /// 图标：按名称取按钮上的图标（图标库不在客户端中，图标为显示其名称的文字）
    /// </summary>
    public static class IconManager
    {
        /// <summary>名称为 <paramref name="name"/> 的图标，大小为 <paramref name="width"/> × <paramref name="height"/></summary>
        public static FrameworkElement GetPackIcon(string name, double width, double height)
            => new TextBlock { Text = name, ToolTip = name, MinWidth = width, Height = height, TextAlignment = TextAlignment.Center };
    }
}
