/*
 * Limits editing to root app menus. The command is enabled only when the current row is an AppMenu
 * whose TreePId is null.
 */
using DevExpress.Xpf.Grid;
using CYVIVO.Rbac.APPMenus;
using CYVIVO.Wpf.Command;
using System.Windows;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Rbac.APPMenus.Command
{
    [Command(ImageName = "EditEntity", Label = "修改", GroupType = CommandGroupType.TreeListCommandGroup)]
    public class AppMenuEditCommand : ListEditCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            AppMenu appMenu = view.Current as AppMenu;
            if (appMenu != null)
            {
                // 根节点
                if (appMenu.TreePId == null)
                    return true;
                // Child menus, and empty or non-AppMenu selections, leave the command disabled.
                return false;
            }
            return false;
        }
    }
}
