/*
 * Shows chart details in a window centred on the screen, with one tab per PopupItem; each tab is
 * headed by the item's Title and holds its InfoContent.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.WorkBenchChartBase.Commons
{
    /// <summary>
    /// 图表的详情窗口：每一项（PopupItem）一页，页头为项的标题，内容为项的图表。
    /// </summary>
    public class PopupForm : Window
    {
        public PopupForm()
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The tabs are built only when the window loads, so Items must be set before the
            // window is shown. If Items is null, the window shows an empty tab control.
            Loaded += (s, e) =>
            {
                var tabs = new TabControl();
                foreach (var item in Items ?? new List<PopupItem>())
                    tabs.Items.Add(new TabItem { Header = item.Title, Content = item.InfoContent });
                Content = tabs;
            };
        }

        public List<PopupItem> Items { get; set; }
    }

    /// <summary>
    /// 详情窗口的一项：标题和内容。
    /// </summary>
    public class PopupItem
    {
        public string Title { get; set; }

        public object InfoContent { get; set; }
    }
}
