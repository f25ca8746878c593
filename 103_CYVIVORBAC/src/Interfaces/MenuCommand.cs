/*
 * Supplies menu and permission metadata to callers of IMenuCommand as plain data objects.
 * GetMenuCommandData loads every menu, module config, module view config and command config from
 * the menu and module controllers and copies each one into its matching DTO list. It keeps the Id
 * and parent-id fields (ModuleConfigId, ModuleViewConfigId, TreePid) so the receiver can rebuild
 * the hierarchy. GetAppMenuData walks each app and its direct child menus into one flat list
 * tagged with the app code.
 */
using CYVIVO.Common;
using CYVIVO.Common.Signature;
using CYVIVO.Common.Sort;
using CYVIVO.Domain;
using CYVIVO.Mda.Metadatas.Modules;
using CYVIVO.Rbac.APPMenus;
using CYVIVO.Rbac.Menus;
using CYVIVO.Rbac.Roles;
using CYVIVO.Security;
using System;
using System.Collections.Generic;

namespace CYVIVO.Rbac.Interfaces
{
    public class MenuCommand : IMenuCommand
    {
        public MenuCommandData GetMenuCommandData()
        {
            var data = new MenuCommandData();
            var menuController = AppRuntime.Service.Resolve<MenuController>();
            var moduleController = AppRuntime.Service.Resolve<ModuleConfigController>();
            var roleController = AppRuntime.Service.Resolve<RoleController>();
            var menus = menuController.GetAllMenu();
            // GetAllModuleConfig2 is the source for module configs here; its rows feed
            // ModuleConfigs one for one, in list order.
            var modules = moduleController.GetAllModuleConfig2();
            var views = moduleController.GetAllModuleViewConfig();
            var commands = moduleController.GetAllCmdConfig();
            for (int i = 0; i < modules.Count; i++)
            {
                var idx = new ModuleConfigData
                {
                    Id = modules[i].Id,
                    IsOnlyAdmin = modules[i].IsOnlyAdmin,
                    Key = modules[i].Key,
                    Label = modules[i].Label,
                    Platform = modules[i].Platform,
                    EntityType = modules[i].EntityType
                };
                data.ModuleConfigs.Add(idx);
            }
            for (int i = 0; i < views.Count; i++)
            {
                var idx = new ModuleViewConfigData
                {
                    Id = views[i].Id,
                    Label = views[i].Label,
                    Key = views[i].Key,
                    ModuleConfigId = views[i].ModuleConfigId,
                    EntityType = views[i].EntityType
                };
                data.ModuleViewConfigs.Add(idx);
            }
            for (int i = 0; i < commands.Count; i++)
            {
                // IsRead is derived, not copied. It is true only for commands whose Key equals
                // SystemOperationKeys.Read, so a reader can tell the plain read permission apart
                // from the other commands.
                var idx = new CmdConfigData
                {
                    Id = commands[i].Id,
                    Key = commands[i].Key,
                    Label = commands[i].Label,
                    ModuleViewConfigId = commands[i].ModuleViewConfigId,
                    IsOnlyAdmin = commands[i].IsOnlyAdmin,
                    IsRead = commands[i].Key == SystemOperationKeys.Read
                };
                data.CmdConfigs.Add(idx);
            }
            for (int i = 0; i < menus.Count; i++)
            {
                // Index comes from the menu's GetIndex() rather than from a stored field, and
                // TreePId is carried over as TreePid on the DTO.
                var idx = new MenuData
                {
                    MenuId = menus[i].Id,
                    Label = menus[i].Label,
                    ModuleKey = menus[i].ModuleKey,
                    Platform = menus[i].Platform,
                    TreePid = menus[i].TreePId,
                    Index = menus[i].GetIndex(),
                };
                data.Menus.Add(idx);
            }
            return data;
        }

        public List<AppMenuData> GetAppMenuData()
        {
            var result = new List<AppMenuData>();
            var appmenus = AppRuntime.Service.Resolve<AppsMenuController>().GetAllApps();
            foreach (var item in appmenus)
            {
                // The controller is resolved again for each app to fetch that app's direct child
                // menus by its Id. An app with no children adds nothing to the result.
                var appSubMenus = AppRuntime.Service.Resolve<AppsMenuController>().GetAppMenusByParentId(item.Id);
                foreach (var item2 in appSubMenus)
                {
                    // A null TreePId becomes 0, so a top-level menu reports parent 0 instead of
                    // null.
                    var idx = new AppMenuData
                    {
                        AppCode = item.Code,
                        MenuCode = item2.Code,
                        MenuId = item2.Id,
                        MenuName = item2.Name,
                        TreePid = item2.TreePId != null ? item2.TreePId.Value : 0
                    };
                    result.Add(idx);
                }
            }
            return result;
        }
    }
}
