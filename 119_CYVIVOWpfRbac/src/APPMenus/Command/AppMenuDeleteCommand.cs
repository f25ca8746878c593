/*
 * Restricts deletion of app menus to root nodes that have no children.
 */
using DevExpress.Xpf.Grid;
using CYVIVO.Rbac.APPMenus;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Rbac.APPMenus.Command
{
    [Command(ImageName = "DeleteEntity", Label = "删除", GroupType = CommandGroupType.TreeListCommandGroup)]
    public class AppMenuDeleteCommand : ListDeleteCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            AppMenu appMenu = view.Current as AppMenu;
            if (appMenu != null)
            {
                // Asks the controller whether this menu has children. A menu with children can
                // never be deleted, even if it is a root.
                bool hasChildren = AppRuntime.Service.Resolve<AppsMenuController>().AppMenuHasChild(appMenu.Id);
                if (hasChildren)
                    return false;
                // 根节点
                if (appMenu.TreePId == null)
                    return true;
                // A non-root menu, or a selection that is missing or not an AppMenu, disables the
                // command.
                return false;
            }
            return false;
        }
    }
}
