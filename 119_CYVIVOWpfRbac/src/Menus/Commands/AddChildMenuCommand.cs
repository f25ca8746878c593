/*
 * Enables the tree's add-child command for menus only when the base command allows it and the
 * current menu has no module key.
 */
using System;
using CYVIVO.Common.Sort;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Menus;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Rbac.Menus.Commands
{
    /// <summary>
    /// 新增子菜单
    /// </summary>
    [Command(Label = "添加子", Location = CommandLocation.RightPicker, GroupType = 10)]
    public class AddChildMenuCommand : TreeAddChildCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            // Menus bound to a module cannot take children, so only grouping menus with a blank
            // module key get this command.
            return base.CanExecute(view) && System.CastExtension.CastTo<Menu>(View.Current).ModuleKey.IsNullOrWhiteSpace();
        }
    }
}
