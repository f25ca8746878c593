/*
 * Supplies the default WPF menu entries for the role-based access screens. Each call returns a new
 * list of six entries. All six sit under the same tree key and are tied to the entity types for
 * users, user groups, roles, menus, app categories and app menus.
 */
using CYVIVO.Common.Menus;
using CYVIVO.Rbac.APPMenus;
using CYVIVO.Rbac.Menus;
using CYVIVO.Rbac.Roles;
using CYVIVO.Rbac.Users;
using System.Collections.Generic;

namespace CYVIVO.Wpf.Rbac.Menus
{
    public class RbacWpfMenuInit : IWpfMenuInit
    {
        public List<MenuDto> GetMenuDtos()
        {
            // Only the user and user group entries set an icon. The other four leave Icon unset,
            // and their order in the list follows the order of the entries here.
            return new List<MenuDto>
            {
                new MenuDto
                {
                    // The shared tree key places all six entries under one parent node; entries
                    // are otherwise distinguished by label and entity type.
                    TreeKey = "SNest.基础功能",
                    Label = "用户",
                    EntityType = typeof(User),
                    Icon="iconfont icon-Account"
                },
                 new MenuDto
                {
                    TreeKey = "SNest.基础功能",
                    Label = "用户组",
                    EntityType = typeof(UserGroup),
                    Icon="iconfont icon-People"
                },
                new MenuDto
                {
                    TreeKey = "SNest.基础功能",
                    Label = "角色",
                    EntityType = typeof(Role)
                },
                 new MenuDto
                {
                    TreeKey = "SNest.基础功能",
                    Label = "菜单",
                    EntityType = typeof(Menu)
                },
                   new MenuDto
                {
                    TreeKey = "SNest.基础功能",
                    Label = "App 分类",
                    EntityType = typeof(AppCategory)
                },
                  new MenuDto
                {
                    TreeKey = "SNest.基础功能",
                    Label = "App 菜单",
                    EntityType = typeof(AppMenu)
                },
            };
        }
    }
}
