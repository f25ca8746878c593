using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CYVIVO.Wpf.MES.PanelBindings
{
    /// <summary>
    /// 左右两栏，中间是可拖动的分割条（两栏平分宽度）
    /// </summary>
    public class SplitterControl : Grid
    {
        public SplitterControl(FrameworkElement left, FrameworkElement right)
        {
            ColumnDefinitions.Add(new ColumnDefinition());
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition());

            var splitter = new GridSplitter
            {
                Width = 5d,
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Center,
                ShowsPreview = true,
                Background = Brushes.Transparent,
            };
            SetColumn(left, 0);
            SetColumn(splitter, 1);
            SetColumn(right, 2);
            Children.Add(left);
            Children.Add(splitter);
            Children.Add(right);
        }
    }
}
