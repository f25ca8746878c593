/*
 * Context-menu command in the tree-list group that adds a child menu. All of its behavior is
 * inherited from TreeAddChildCommand.
 */
using DevExpress.Xpf.Grid;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.APPMenus;
using CYVIVO.Runtime;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Rbac.APPMenus.Command
{
    [Command(Label = "添加子菜单",
        Location = CommandLocation.ContextMenu, GroupType = CommandGroupType.TreeListCommandGroup)]
    public class AddChildMenuCommand : TreeAddChildCommand
    {
    }
}
