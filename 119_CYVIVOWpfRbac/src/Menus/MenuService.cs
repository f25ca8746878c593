/*
 * Opens entity forms and menu modules in the client workbench. OpenForm builds a details UI for an
 * entity, keyed by view group, type and entity, and asks before closing it with unsaved changes.
 * OpenModule finds the menu for a module key in MenuBuilder.Menus and opens it, or throws when no
 * such menu is present.
 */
using System.Linq;
using CYVIVO.Common.Users;
using CYVIVO.Domain;
using CYVIVO.Mda;
using CYVIVO.Rbac.Menus;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.View;
using CYVIVO.MetaModel.View;
using CYVIVO.Domain.Validation;
using System;
using CYVIVO.Security;
using CYVIVO.Wpf.Rbac.Menus.Models;

namespace CYVIVO.Wpf.Rbac.Menus
{
    public class MenuService : IMenuService
    {
        public void OpenForm(Entity entity, string viewGroup = null)
        {
            OpenForm(null, entity, viewGroup);
        }
        public void OpenForm(string moduleKey, Entity entity, string viewGroup = null)
        {
            Check.NotNull(entity, nameof(entity));

            // A null viewGroup falls back to "DetailsView".
            if (viewGroup == null) viewGroup = "DetailsView";//默认编辑界面
            var entityType = entity.GetType();
            var key = ClientRuntime.Workbench.CreateKey(viewGroup, entityType, entity);
            // The factory builds a DetailsUITemplate for the entity type, view group and module
            // key, then binds the entity as the main view's data.
            ClientRuntime.Workbench.ShowView(key, new System.Func<IViewContent, object>(v =>
            {
                var defaultAction = new DetailsUITemplate(entityType, viewGroup,moduleKey);
                var ui = defaultAction.CreateUI();
                ui.MainView.Data = entity;
                v.Closing += (o, e) =>
                {
                    // The close is cancelled only when the current data is dirty and the user
                    // declines to leave.
                    if (ui.MainView.Current.IsDirty && !ClientRuntime.MessageService.AskQuestion("数据还未保存，是否继续退出？".L10N()))
                    {
                        e.Cancel = true;
                    }
                };
                v.Title = "修改".L10N() + ui.MainView.Meta.Label.L10N();
                return ui;
            }));
        }

        public void OpenModule(Type entityType)
        {
            string moduleKey =  AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(entityType);
            OpenModule(moduleKey);
        }

        public void OpenModule(string moduleKey)
        {
            // The lookup uses all loaded menus, not only ClientMenus. A key that is missing, for
            // example because the identity service returned no menu for it, raises a
            // ValidationException.
            var menu = AppRuntime.Service.Resolve<MenuBuilder>().Menus.FirstOrDefault(p => p.ModuleKey == moduleKey);
            if (menu == null)
                throw new ValidationException("没有权限或没有该菜单".L10N());

            menu.OpenModule();
        }
    }
}
