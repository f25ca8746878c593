/*
 * Fills a favorites bar with one button per favorite that matches a known menu, and rebuilds it
 * whenever the shared menu builder raises its favorites-changed event.
 */
using DevExpress.Xpf.Bars;
using CYVIVO.Rbac.Menus;
using CYVIVO.Services;
using CYVIVO.Wpf.Security;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Rbac.Menus.Controls
{
    /// <summary>
    /// FavoriteBarItem.xaml 的交互逻辑
    /// </summary>
    public partial class FavoriteBarItem : UserControl
    {
        private MenuBuilder builder = AppRuntime.Service.Resolve<MenuBuilder>();

        public FavoriteBarItem()
        {
            InitializeComponent();

            // The first build runs before the handler is attached, so the bar is filled at
            // construction.
            BuildItem();

            //菜單刷新
            builder.FavorityChanged += (a, c) =>
            {
                BuildItem();
            };
        }

        /// <summary>
        /// The bar is emptied first, so each rebuild replaces the buttons instead of adding to
        /// them.
        /// </summary>
        public void BuildItem()
        {
            favorite.Items.Clear();
            var menus = builder.Menus;
            //只構一級
            foreach (var item in builder.Favorites)
            {
                // A favorite is matched to a menu by module key; favorites with no matching menu
                // are skipped silently.
                var menu = menus.FirstOrDefault(p => p.ModuleKey == item.ModeuleKey);
                if (menu != null)
                {
                    var barItem = new BarButtonItem();
                    // Every button shares the static command instance, and the menu itself is the
                    // command parameter used to open its module.
                    barItem.Command = MenuCommand.Instance;
                    barItem.CommandParameter = menu;
                    barItem.GlyphTemplate = builder.CreateGlyphTemplate(menu.Icon);
                    barItem.SetResourceBinding(BarItem.ContentProperty, menu.Label);
                    favorite.Items.Add(barItem);
                }
            }
        }
    }
}
