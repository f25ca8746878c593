/*
 * Builds and caches the menu data for the WPF client. Menus come from the identity service,
 * ClientMenus filters them, and GetNavMenus turns the filtered menus into NavMenu items with
 * localized labels, favorite flags and a shared top-level root. Each list is cached in a field
 * until Reset or ResetFavorites clears it, and the matching event tells listeners to reload. A
 * culture change relabels any nav menus that are already built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Platform;
using CYVIVO.Common.Sort;
using CYVIVO.Domain;
using CYVIVO.Mda.Metadatas.Modules;
using CYVIVO.Rbac.Menus;
using CYVIVO.Services;
using CYVIVO.Wpf.Security;
using CYVIVO.View;
using System.Windows;
using Resources.IconPacks;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Security;
using CYVIVO.Wpf.Rbac.Menus.Models;

namespace CYVIVO.Wpf.Rbac.Menus
{
    [Service(FallbackType = typeof(MenuBuilder))]
    public class MenuBuilder
    {
        public event EventHandler Refreshed;
        public event EventHandler FavorityChanged;

        ICollection<Menu> _menus;

        /// <summary>
        /// 获取菜单列表。
        /// </summary>
        public ICollection<Menu> Menus
        {
            get
            {
                // Fetching a fresh menu list also clears the cached client subset, so ClientMenus
                // rebuilds from the new data.
                if(_menus == null)
                {
                    _clientMenus = null;
                    _menus = AppRuntime.Service.Resolve<IIdentityService>().GetMenu() as IList<Menu>;
                }
                return _menus;
            }
        }


         ICollection<Menu> _clientMenus;

         /// <summary>
         /// 获取客户端支持菜单列表。
         /// </summary>
         public ICollection<Menu> ClientMenus
         {
             get
             {
                 // Reset clears only _menus, so testing it here as well makes the filtered list
                 // rebuild after a Reset.
                 if(_menus == null || _clientMenus == null)
                 {
                     // Menus whose ModuleKey contains the "#PDA菜单." marker are left out of the
                     // client list.
                     _clientMenus = Menus.Where(p => !p.ModuleKey.Contains("#PDA菜单.")).ToList();
                 }

                 return _clientMenus;
             }
         }

        ICollection<Favorite> _favorites;
        public ICollection<Favorite> Favorites
        {
            // Loaded once for the current identity on the Windows platform and cached until
            // ResetFavorites or Reset clears it.
            get { return _favorites ?? (_favorites = AppRuntime.Service.Resolve<MenuController>().GetFavoritys(AppRuntime.IdentityId, Platform.Windows)); }
        }

        public MenuBuilder()
        {
            // Relabels the cached nav menus and their roots in the new culture. If nothing is
            // built yet there is nothing to update, because GetNavMenus localizes labels when it
            // builds them.
            AppRuntime.ResourceService.CultureChanged += (a, c) =>
            {
                if (_navMenus == null) return;
                _navMenus.ForEach(p => { p.Label = p.Menu.Label?.L10N(); });
                _navMenus.Select(p => p.Root).ForEach(p =>
                {
                    if (p != null)
                        p.Label = p.Menu.Label?.L10N();
                });
            };
        }

        public void ResetFavorites()
        {
            _favorites = null;
            FavorityChanged?.Invoke(this, EventArgs.Empty);
        }
     

        /// <summary>
        /// Clears the menu, favorite and nav menu caches and raises both events, so the next access
        /// reloads everything from the services.
        /// </summary>
        public void Reset()
        {
            _menus = null;
            _favorites = null;
            _navMenus = null;
            Refreshed?.Invoke(this, EventArgs.Empty);
            FavorityChanged?.Invoke(this, EventArgs.Empty);
        }
        ICollection<NavMenu> _navMenus;
        /// <summary>
        /// 获取客户端支持菜单列表。
        /// </summary>
        public ICollection<NavMenu> GetNavMenus()
        {
            //用于本地化转换
            if (_navMenus == null)
            {
                _navMenus = new List<NavMenu>();
                // An id lookup table that lets GetNavMenuRoot climb from a menu to its ancestors.
                var dicMenus = ClientMenus.ToDictionary(p => p.Id);
                // Caches the root NavMenu of each top-level menu by id, so every menu under the
                // same ancestor shares one root instance.
                Dictionary<double, NavMenu> roots = new Dictionary<double, NavMenu>();
                // Menus are visited in GetIndex order, so the nav list keeps that order.
                foreach (var menu in ClientMenus.OrderBy(p => p.GetIndex()))
                {
                    // Only menus with a module key become nav items. Menus with no parent use the
                    // shared DefaultRoot; the others get the NavMenu of their topmost ancestor.
                    if (menu.ModuleKey.IsNotEmpty())
                        _navMenus.Add(new NavMenu { Menu = menu, Label = menu.Label.L10N(),
                            IsFavorite = Favorites.Any(p=>p.ModeuleKey ==menu.ModuleKey),
                            Root = menu.TreePId == null ? NavMenu.DefaultRoot : GetNavMenuRoot(roots, dicMenus, menu) });
                }
            }
            return _navMenus;
        }

        /// <summary>
        /// 递归寻找并生成NavMenu的Root进行缓存
        /// </summary>
        /// <param name="roots"></param>
        /// <param name="menu"></param>
        /// <returns></returns>
        private NavMenu GetNavMenuRoot(Dictionary<double, NavMenu> roots, Dictionary<double, Menu> data, Menu menu)
        {
            // Climbs the parent chain. For example, C has parent B and B has parent A, which has
            // no parent, so the walk returns the NavMenu for A. If a parent id is not in the
            // client list, the climb stops at the current menu and that menu becomes the root.
            if (menu.TreePId != null)
            {
                Menu parent = null;
                if (data.TryGetValue(menu.TreePId.Value, out parent))
                {
                    return GetNavMenuRoot(roots, data, parent);
                }
            }
            NavMenu p2 = null;
            // The root is created on first use; later menus under the same ancestor get the same
            // cached instance.
            if (!roots.TryGetValue(menu.Id, out p2))
            {
                p2 = new NavMenu { Menu = menu, Label = menu.Label.L10N() };
                roots.Add(menu.Id, p2);
            }
            return p2;
        }

        /// <summary>
        /// 创建图标模板
        /// </summary>
        /// <param name="icon"></param>
        /// <returns></returns>
        public DataTemplate CreateGlyphTemplate(string icon)
        {
            global::Resources.IconPacks.PackIconKind value;
            // The icon name has to parse as a PackIconKind. Enum.TryParse without ignoreCase is
            // case-sensitive and also accepts numeric strings. Any other text returns null, so the
            // caller gets no template.
            if (Enum.TryParse(icon, out value))
            {
                FrameworkElementFactory packIcon = new FrameworkElementFactory(typeof(global::Resources.IconPacks.PackIcon));
                packIcon.SetValue(PackIcon.WidthProperty, 12d);
                packIcon.SetValue(PackIcon.HeightProperty, 12d);
                packIcon.SetValue(PackIcon.KindProperty, value);
                return new DataTemplate { VisualTree = packIcon };
            }
            return null;
        }

    }

}
