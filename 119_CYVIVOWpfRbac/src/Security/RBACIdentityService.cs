/*
 * Builds the WPF navigation menu and manages favorites for the logged-in identity by calling
 * MenuController and RoleController, and routes password retrieval and password change to the
 * RetrievePwd and ChangePwd entry points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Common;
using CYVIVO.Common.Platform;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Rbac.Menus;
using CYVIVO.Rbac.Roles;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.Wpf.Security;

namespace CYVIVO.Wpf.Rbac.Security
{
    class RBACIdentityService : IIdentityService
    {
        public IList GetMenu()
        {
            HashSet<Menu> metaMenus = new HashSet<Menu>();
            EntityList<Menu> allmenus = AppRuntime.Service.Resolve<MenuController>().GetPlatformMenu(Platform.Wpf);

            // Adds an entry for the menu module when the platform menu list lacks one, so that
            // entry can pass the same filtering as stored menus.
            string menuKey = typeof(Menu).GetQualifiedName();
            if (!allmenus.Any(p => p.ModuleKey == menuKey))
            {
                var menu = new Menu() { Id = 0.11111, Label = "菜单", ModuleKey = menuKey };
                allmenus.Add(menu);
            }
           
            // With no InvOrg set, no stored menu is shown, and at most the role entry below is
            // returned.
            if(AppRuntime.InvOrg!=null)
            {
                foreach (var menu in allmenus)
                {
                    if (menu.ModuleKey.IsNotEmpty() && PermissionService.CanShowModule(menu.ModuleKey))
                    {
                        // Only menus matching a root module are shown. Each one pulls in its whole
                        // parent chain via TreePId so the tree has every ancestor, and the HashSet
                        // keeps shared ancestors from appearing twice.
                        if (CommonModel.Modules.Roots.Any(f => f.Key == menu.ModuleKey))
                        {
                            metaMenus.Add(menu);
                            Menu parent = allmenus.FirstOrDefault(f => f.Id == menu.TreePId);
                            while (parent != null)
                            {
                                metaMenus.Add(parent);
                                parent = allmenus.FirstOrDefault(f => f.Id == parent.TreePId);
                            }
                        }
                    }
                }
            }

            string roleKey = typeof(Role).GetQualifiedName();
            // Administrators always get a role menu, added here when the filtering above did not
            // already include one.
            if ( !metaMenus.Any(p => p.ModuleKey == roleKey) && AppRuntime.Service.Resolve<RoleController>().IsAdmin(AppRuntime.Identity.UserId))
            {
                var menu = new Menu() { Id = 0.22222, Label = "角色", ModuleKey = roleKey };
                metaMenus.Add(menu);
            }

            return metaMenus.AsEntityList();
        }

        public IList GetFavorityList()
        {
            // Favorites are scoped by identity id and the Wpf platform, matching the add and
            // remove calls below.
            return AppRuntime.Service.Resolve<MenuController>().GetFavoritys(AppRuntime.IdentityId,Platform.Wpf);
        }

        public void AddFavority(string moduleKey)
        {
            AppRuntime.Service.Resolve<MenuController>().AddFavority(moduleKey, AppRuntime.IdentityId,Platform.Wpf);
        }

        public void RemoveFavority(string moduleKey)
        {
            AppRuntime.Service.Resolve<MenuController>().RemoveFavority(moduleKey, AppRuntime.IdentityId,Platform.Wpf);
        }

       public void RetrievePwd()
       {
            Security.RetrievePwd.Execute();
        }

        public void ChangePwd(double id)
        {
            Users.ChangePwd.Execute(id);
        }
    }
}
