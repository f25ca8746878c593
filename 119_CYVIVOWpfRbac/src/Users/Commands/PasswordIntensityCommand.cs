/*
 * Edits the single user security policy in a details dialog. The stored policy is loaded, or a new
 * one with a generated id is created when none exists. The policy becomes the dialog's data and is
 * saved only when the dialog returns 0.
 */
using CYVIVO.View.Workbench;
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Users;
using CYVIVO.Wpf.Command;
using System.Windows.Controls;

namespace CYVIVO.Wpf.Rbac.Users.Commands
{
    /// <summary>
    /// 密码强度
    /// </summary>
    /// 
    [Command(ImageName = "Lock", Label = "密码强度", ToolTip = "配置用户密码强度", GroupType = CommandGroupType.Security, Hierarchy = "安全性")]
    public class PasswordIntensityCommand : ListViewCommand
    {
        public override void Execute(ListLogicalView view)
        {
            var ui = new DetailsUITemplate(typeof(SecurityPolicy), "DetailsView", view.ModuleKey).CreateUI();
            

            SecurityPolicy Policy = AppRuntime.Service.Resolve<UserController>().GetSecurityPolicy();
            if (Policy == null)
            {
                Policy = new SecurityPolicy();
                // GenerateId gives the new policy an id before it is bound and saved.
                Policy.GenerateId();
            }
            // This same Policy instance is the one passed to RepositoryFactory.Save after the
            // dialog.
            ui.MainView.Data = Policy;

            var result = ClientRuntime.Workbench.ShowDialog(ui, w =>
            {
                w.Title = "用户密码强度配置".L10N();
                w.Height = 400;
                w.Width = 600;
            });
            // Any other dialog result discards the edits without saving.
            if (result == 0)
            {
                RepositoryFactory.Save(Policy);
                ClientRuntime.MessageService.ShowInstantMessage("用户安全策略配置成功".L10N(), "提示".L10N());
            }

        }
    }
}
