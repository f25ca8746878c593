/*
 * Wires the RBAC WPF module into the client app. Initialize registers singleton services for
 * permissions, inventory organizations, identity, menus and the menu builder, and hooks handlers
 * to app lifecycle events. On login the handler rebuilds the PDA-menu modules and clears the
 * inventory organization when the user does not belong to it. It then resets the shared menu
 * builder and opens the user's auto-start menus. A change of inventory organization rebuilds the
 * PDA-menu modules again. Other handlers add the admin-only module catalog, register two
 * permission editors after all modules initialize, and append query commands once metadata is
 * complete.
 */
using CYVIVO.Common.InvOrg;
using CYVIVO.MetaModel;
using CYVIVO.Rbac.APPMenus;
using CYVIVO.Rbac.InvOrgs;
using CYVIVO.Rbac.Users;
using CYVIVO.Runtime;
using CYVIVO.Services;
using CYVIVO.Wpf.Rbac.InvOrgs;
using CYVIVO.Wpf.Rbac.Menus.Models;
using CYVIVO.Wpf.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace CYVIVO.Wpf.Rbac
{
    class Module : CYVIVO.Modules.UIModule
    {
        public override void Initialize(IApp app)
        {
            AppRuntime.Service.Register<CYVIVO.Security.PermissionProvider, CYVIVO.Wpf.Rbac.Security.PlatformPermissionProvider>(ServiceLifeStyle.Singleton);
            app.RuntimeStarting += App_RuntimeStarting;
            AddNewPropertyEditor(app);
            AppRuntime.Service.Register<IInvOrgService, Wpf.Rbac.InvOrgs.RbacInvOrgService>(ServiceLifeStyle.Singleton);
            (app as IClientApp).LoginSuccessed += Module_LoginSuccessed;
            (app as IClientApp).ChangedInvOrg += Client_ChangedInvOrg;



            // Query commands are added only after the app's metadata is complete.
            app.AppMetaCompleted += App_AppMetaCompleted;

            app.ModuleOperations += App_ModuleOperations;

            AppRuntime.Service.Register<CYVIVO.Wpf.Security.IIdentityService, CYVIVO.Wpf.Rbac.Security.RBACIdentityService>(ServiceLifeStyle.Singleton);
            AppRuntime.Service.Register<View.IMenuService, CYVIVO.Wpf.Rbac.Menus.MenuService>(ServiceLifeStyle.Singleton);
            // 菜单栏、收藏栏与菜单页共用一份菜单与收藏（刷新、收藏改变的事件）
            AppRuntime.Service.Register<CYVIVO.Wpf.Rbac.Menus.MenuBuilder>(ServiceLifeStyle.Singleton);
            // A menu reload notification resolves the singleton builder and resets it; because
            // every consumer shares that one instance, a single reset covers them all.
            Common.Menus.MenuNotifyer.ReloadMenuHandler += (o, e) => AppRuntime.Service.Resolve<CYVIVO.Wpf.Rbac.Menus.MenuBuilder>().Reset();
        }

        /// <summary>
        /// Adds ten module entries, each flagged admin-only. The role, menu and module-permission
        /// entries use custom block templates, and the menu entry turns off automatic data loading.
        /// </summary>
        private void App_ModuleOperations(object sender, EventArgs e)
        {
            CommonModel.Modules.AddModules(    new ModuleMeta[]{
                new WPFModuleMeta { Label = "用户",EntityType = typeof(CYVIVO.Rbac.Users.User), IsOnlyAdmin =true},
                new WPFModuleMeta { Label = "用户组",EntityType = typeof(CYVIVO.Rbac.Users.UserGroup),IsOnlyAdmin=true},
                new WPFModuleMeta { Label = "角色", BlocksTemplate = typeof(CYVIVO.Wpf.Rbac.Roles.RoleTemplate) ,EntityType = typeof(CYVIVO.Rbac.Roles.Role), IsOnlyAdmin=true},
                new WPFModuleMeta { Label = "库存组织", EntityType = typeof(CYVIVO.Rbac.InvOrgs.InvOrg),IsOnlyAdmin=true},
                new WPFModuleMeta { Label = "PDA菜单", EntityType = typeof(CYVIVO.Rbac.PDAMenus.PdaMenu),IsOnlyAdmin=true},
                 new WPFModuleMeta { Label = "菜单", EntityType = typeof(CYVIVO.Rbac.Menus.Menu), BlocksTemplate = typeof(CYVIVO.Wpf.Rbac.Menus.MenuTemplate) ,IsOnlyAdmin=true ,TryAutoLoadData = false},
                 new WPFModuleMeta { Label = "模块权限配置",BlocksTemplate = typeof(CYVIVO.Wpf.Rbac.Roles.OperationModuleTemplate),EntityType = typeof(CYVIVO.Wpf.Rbac.Roles.Models.OperationModuleViewModel),IsOnlyAdmin=true},
                 new WPFModuleMeta { Label = "APP 分类" , EntityType = typeof(CYVIVO.Rbac.APPMenus.AppCategory),IsOnlyAdmin=true},
                 new WPFModuleMeta { Label = "APP 菜单", EntityType = typeof(CYVIVO.Rbac.APPMenus.AppMenu),IsOnlyAdmin=true},
                 new WPFModuleMeta { Label = "PDA菜单分类", EntityType = typeof(CYVIVO.Rbac.PDAMenus.PdaMenuCategory),IsOnlyAdmin=true},

            });
        }
        private void Client_ChangedInvOrg(object sender, EventArgs e)
        {
            LoadModules();
        }

        private void App_RuntimeStarting(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Order matters here: modules are reloaded, then the inventory organization is checked,
        /// then the builder is reset before auto-start menus are looked up in it.
        /// </summary>
        void Module_LoginSuccessed(object sender, EventArgs e)
        {
            LoadModules();

            var userId = AppRuntime.Identity.UserId;
            // The short-circuit skips the membership check when no organization is set, so Value
            // is never read from an empty nullable.
            if (!AppRuntime.InvOrg.HasValue || !AppRuntime.Service.Resolve<InvOrgController>().CheckUserInOrg(userId, AppRuntime.InvOrg.Value))
            {
                InvOrgManager.ChangeInvOrg(null);
            }
            var menuBuilder = AppRuntime.Service.Resolve<Menus.MenuBuilder>();

            menuBuilder.Reset();

            var autoMenus = AppRuntime.Service.Resolve<CYVIVO.Rbac.Menus.MenuController>().GetAutoStartMenus(userId);

            // Auto-start menus are matched by module key and only the first match opens; an
            // auto-start menu with no match in the builder is skipped silently.
            foreach (var autoMenu in autoMenus)
            {
                var menu = menuBuilder.Menus.FirstOrDefault(p => p.ModuleKey == autoMenu.ModuleKey);
                if (menu == null)
                    continue;
                menu.OpenModule();
            }
            // Called last, after any auto-start modules have been opened.
            ClientApp.Current.OnChangedInvOrg();
        }


        /// <summary>
        /// The two editors are registered only once all modules are initialized, keyed by the names
        /// PermissionsEditor and AppMenuPermissionsEditor.
        /// </summary>
        private static void AddNewPropertyEditor(IApp app)
        {
            app.AllModulesIntialized += (o, e) =>
            {
                AutoUI.BlockUIFactory.PropertyEditorFactory.Set("PermissionsEditor", typeof(Roles.Controls.PermissionsEditor));
                
                AutoUI.BlockUIFactory.PropertyEditorFactory.Set("AppMenuPermissionsEditor", typeof(Roles.Controls.AppMenuPermissionsEditor));
               
           };
        }

        void App_AppMetaCompleted(object sender, EventArgs e)
        {
            WPFCommandNames.QueryCommands.AddRange(new[] { typeof(Query.Commands.SaveQueryCommand),
                typeof(Query.Commands.ListQueryCommand)
        });
        }

        /// <summary>
        /// Rebuilds the PDA-menu root modules. Entries whose key contains "#PDA菜单." are removed
        /// first, so repeated calls on login and on organization change leave no duplicates. Then
        /// one entry is added per PDA menu.
        /// </summary>
        private void  LoadModules()
        {
            try
            {
                // ToList copies the matches before removal, so Roots is not modified while its
                // Where query is still being enumerated.
                CommonModel.Modules.Roots.Where(p => p.Key.Contains("#PDA菜单.")).ToList().ForEach(p => { CommonModel.Modules.Roots.Remove(p); });
                foreach (var m in AppRuntime.Service.Resolve<CYVIVO.Rbac.PDAMenus.PdaMenuController>().GetAllPDAMenus())
                {
                    // Key example: a PDA menu named Stock gets the key "#PDA菜单.Stock", which the
                    // removal filter above matches on the next reload; the label comes from
                    // DisplayName.
                    var module1 = new WPFParameterModuleMeta { Key = "#PDA菜单." + m.Name, Label = m.DisplayName, EntityType = typeof(CYVIVO.Rbac.PDAMenus.PdaMenu), };

                    CommonModel.Modules.Roots.Add(module1);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so login and organization change carry on;
                // entries removed before the failure are then not re-added.
                CYVIVO.Logging.LogManager.Logger.Error("PDA菜单加载失败", ex);
            }
        }
    }
}
