/*
 * Turns a resource name into a sized icon control. It looks the name up in the running
 * application's resources. A Geometry is drawn as a uniformly stretched Path in the system text
 * colour, and an ImageSource becomes an Image. Anything else, including a missing resource or no
 * current Application, falls back to a TextBlock that shows the name itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CYVIVO.Wpf.Windows
{
    /// <summary>
    /// 图标：按名称在应用程序的资源中找（几何图形画成路径，图片为 Image），没有时显示名称的文字
    /// </summary>
    public static class IconManager
    {
        /// <summary>名为 <paramref name="name"/> 的图标控件，大小 <paramref name="width"/>×<paramref name="height"/></summary>
        public static FrameworkElement GetPackIcon(string name, double width = 16, double height = 16)
        {
            var resource = Application.Current?.TryFindResource(name);
            if (resource is Geometry geometry)
                return new Path { Data = geometry, Width = width, Height = height, Stretch = Stretch.Uniform, Fill = SystemColors.ControlTextBrush };
            if (resource is ImageSource image)
                return new Image { Source = image, Width = width, Height = height };
            // The font is 60% of the height, so a 16-high fallback uses 9.6; MinWidth rather than
            // Width lets a long name grow wider than the icon size.
            return new TextBlock { Text = name, MinWidth = width, Height = height, FontSize = height * 0.6, TextAlignment = TextAlignment.Center };
        }
    }
}
