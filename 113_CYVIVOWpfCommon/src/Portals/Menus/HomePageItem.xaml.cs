/*
 * A menu item control that shows the home page by calling WidgetContainer.ShowHomePage(true) the
 * first time it loads, and again on every click of its sub-item. Later Loaded events do nothing.
 */
using DevExpress.Xpf.Bars;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Portals.Editors;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Common.Portals.Menus
{
    /// <summary>
    /// HomePageItem.xaml 的交互逻辑
    /// </summary>
    public partial class HomePageItem : UserControl
    {
        /// <summary>
        /// Starts false and becomes true after the first load, so here it means the page has
        /// already been shown on load.
        /// </summary>
        private bool isFirst = false;
        public HomePageItem()
        {
            InitializeComponent();
            this.Loaded += HomePageItem_Loaded;
        }

        private void HomePageItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isFirst)
            {
                isFirst = true;
                WidgetContainer.ShowHomePage(true);
            }
        }

        private void BarSubItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            WidgetContainer.ShowHomePage(true);
        }
    }
}
