/*
 * Provides a single navigation page that lists the builder's navigation menus grouped by their
 * root. The list can be filtered by search text. FilterData clears and refills the observable
 * Menus collection, which the panel is bound to. The same refill runs at construction, on each
 * builder refresh, on the search button and on Enter. After a refresh, an optional setting opens
 * the only module-bound menu automatically.
 */
using DevExpress.Xpf.Editors;
using CYVIVO.Services;
using CYVIVO.Text;
using CYVIVO.Wpf.Rbac.Menus.Models;
using CYVIVO.Wpf.Workbench;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace CYVIVO.Wpf.Rbac.Menus.Controls
{
    /// <summary>
    /// MenuPage.xaml 的交互逻辑
    /// </summary>
    public partial class MenuPage : DocumentPage
    {
        /// <summary>
        /// Constructed once on first use of the type; the constructor is private, so every caller
        /// shares this page and its event subscription.
        /// </summary>
        public static readonly MenuPage Instance = new MenuPage();

        public ObservableCollection<IGrouping<NavMenu, NavMenu>> Menus { get;  } = new ObservableCollection<IGrouping<NavMenu, NavMenu>>();

        private MenuBuilder builder = AppRuntime.Service.Resolve<MenuBuilder>();
        private ITextMatcher matcher = AppRuntime.Service.Resolve<ITextMatcher>();

        private MenuPage()
        {
            InitializeComponent();

            //不要从程序集中取获资源,否则其他LCID资源会缺失, "Current module can not be null." in SerializationExtension.cs, so bad
            AppRuntime.EnabledLocalizationCollect = false;

            ViewId = GetType().FullName;

            panel.ItemsSource = Menus;

            FilterData();

            builder.Refreshed += Builder_Refreshed;

            // The page is a permanent workbench tab that the user cannot close.
            AllowClose = false;
        }

        private void Builder_Refreshed(object sender, EventArgs e)
        {
            FilterData();
            //如果菜单为1，自动打开
            if(AppRuntime.Config.Get<bool>("AutoOpenMenu",false) == true)
            {
                var count = AppRuntime.Service.Resolve<MenuBuilder>().ClientMenus.Where(p => !p.ModuleKey.IsNullOrWhiteSpace()).Count();
                if (count == 1)
                {
                    var menu = AppRuntime.Service.Resolve<MenuBuilder>().ClientMenus.Where(p => !p.ModuleKey.IsNullOrWhiteSpace()).FirstOrDefault();
                    if(menu == null)
                    {
                        return;
                    }
                    menu.OpenModule();
                }
            }
        }

        private void FilterData()
        {
            this.Menus.Clear();

            var allModule = AppRuntime.Service.Resolve<MenuBuilder>().GetNavMenus();

            //如果没有指定模式就直接返回
            if (searchEdit.Text.IsNullOrEmpty())
            {
                // With no search text, every navigation menu is shown, grouped by its Root.
                allModule.GroupBy(p => p.Root)
                 .ForEach(p =>
                 {
                     this.Menus.Add(p);
                 });

                return;
            }

            // The search text is lowercased once, and each menu is kept if any of the three
            // matches in SearchText succeeds.
            var txt = searchEdit.Text.ToLower();
            allModule.Where(p => SearchText(p, txt))
                .GroupBy(p => p.Root)
                .ForEach(p =>
                {
                    this.Menus.Add(p);
                });
        }

        /// <summary>
        /// A menu matches if its pinyin or pinyin initials contain the text, or if the text matcher
        /// accepts its label. The checks run in that order and stop at the first hit.
        /// </summary>
        private bool SearchText(NavMenu menu, string text)
        {
            if (menu.Pinyin.Contains(text))
                return true;
            if (menu.PinyinInitials.Contains(text))
                return true;
            if (matcher.IsMatch(menu.Menu.Label, text))
                return true;

            return false;
        }

        private void SearchEdit_ButtonClick(object sender, RoutedEventArgs e)
        {
            FilterData();
        }

        private void ButtonEdit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FilterData();
            }
        }
    }
}
