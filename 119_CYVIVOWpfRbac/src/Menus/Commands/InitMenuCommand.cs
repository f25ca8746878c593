/*
 * Runs the menu controller's WPF menu initialization, reports the outcome in a message box, and
 * then reloads every menu into the list view.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Reflection;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Menus;
using CYVIVO.Services;

namespace CYVIVO.Wpf.Rbac.Menus.Commands
{
    /// <summary>
    /// 菜单初始化
    /// </summary>
    [Command(Label = "初始化菜单", ToolTip = "初始化菜单", GroupType = 10)]
    public class InitMenuCommand : Wpf.Command.ListViewCommand
    {
        public override void Execute(ListLogicalView view)
        {
            // A non-blank return is taken as an error text and shown as is; a blank or empty
            // return counts as success.
            var rl = AppRuntime.Service.Resolve<MenuController>().WpfMenuInit();
            if (!rl.IsNullOrWhiteSpace())
            {
                ClientRuntime.MessageService.ShowMessage(rl);
            }
            else
            {
                ClientRuntime.MessageService.ShowMessage("菜单初始化成功");
            }
            // This runs on both outcomes, so the grid is refreshed even after a failure, with view
            // properties eagerly loaded.
            view.Data = RF.GetAll<Menu>(null, new Domain.EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
