/*
 * Form save for a role that refuses to save while any permission tree in its child views is still
 * unloaded. Each child detail view whose first property editor is a PermissionsEditor is checked.
 * An empty ItemsSource on the underlying control stops the save with a warning.
 */
using CYVIVO;
using CYVIVO.Wpf;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Rbac.Roles.Controls;
using CYVIVO.Wpf.Rbac.Roles.Models;

namespace CYVIVO.Wpf.Rbac.Roles.Commands
{
    [Command(Label = "保存",
              ToolTip = "保存",
              ImageName = "SaveEntity",
              GroupType = CommandLocateGroup.数据)]
    public class RoleFormSave : CYVIVO.Wpf.Command.FormSaveCommand
    {
        public override void Execute(DetailLogicalView view)
        {
            bool canSave = true;

            // The loop stops at the first unloaded tree found, so at most one warning is shown.
            foreach (var element in view?.ChildrenViews)
            {
                var subDetailView = element as DetailLogicalView;
                if (subDetailView?.PropertyEditors[0] is PermissionsEditor editor)
                {
                    var con = editor.Control as PermissionsControl;
                    // LoadData sets ItemsSource only after its background work finishes, and
                    // ArrangeOverride clears it when the tree shows no items, so null here counts
                    // as not loaded.
                    if (con.ItemsSource == null)
                    {
                        canSave = false;
                        ClientRuntime.MessageService.ShowWarning("权限树未完成加载，请稍后保存！");
                        break;
                    }
                }
            }
            if (canSave)
                base.Execute(view);
        }

    }
}
