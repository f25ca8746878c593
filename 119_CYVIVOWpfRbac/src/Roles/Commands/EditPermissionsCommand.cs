/*
 * Opens a role in a form for permission editing and keeps a shared counter of open permission
 * views. The counter in ModuleModelFactory goes up when the view is shown and down when it closes,
 * and closing also clears the factory's current info.
 */
using CYVIVO;
using CYVIVO.Wpf;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac;
using CYVIVO.Rbac.Roles;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Rbac.Roles;
using CYVIVO.Wpf.Rbac.Roles.Models;
using System;

namespace CYVIVO.Wpf.Rbac.Roles.Commands
{
    [Command(Label = "编辑权限", ImageName = "EditEntity", Gestures = "Ctrl+Shift+P", GroupType = CYVIVO.MetaModel.View.CommandLocateGroup.数据, Location = CommandLocation.ContextMenuAndToolBar)]
    public class EditPermissionsCommand : ListEditCommand
    {
        protected override void Edit(Domain.Entity editEntity)
        {
            var id = editEntity.GetId();
            var role = Domain.RF.GetById<Role>(id);
            this.EditInForm(editEntity);
        }

        protected override void OnViewShowing(View.Workbench.IViewContent content, ControlResult ui)
        {
            base.OnViewShowing(content, ui);
            // Paired with the decrement in OnEditViewClosed; both run after the base handling.
            ModuleModelFactory.ShowViewCount++;
        }
        protected override void OnEditViewClosed(object sender, EventArgs e, ControlResult ui)
        {
            base.OnEditViewClosed(sender, e, ui);
            ModuleModelFactory.ShowViewCount--;
            // Runs on every close, after the counter has been lowered.
            ModuleModelFactory.Current.ClearInfo();
        }
    }
}
