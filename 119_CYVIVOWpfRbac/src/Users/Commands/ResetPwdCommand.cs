/*
 * Resets the current user row's password to the default after a confirmation prompt, through
 * IUserService.ResetPassword. It then shows the string that call returns.
 */
using System;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Users;
using CYVIVO.Security;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Rbac.Users.Commands
{
    /// <summary>
    /// 重置密码
    /// </summary>
    [Command(ImageName = "ResetPassword", Label = "重置密码", ToolTip = "重置当前行用户的密码", GroupType = CommandGroupType.Security, Hierarchy = "安全性")]
    class ResetPwdCommand : ListViewCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            return view.Current != null;
        }

        public override void Execute(ListLogicalView view)
        {
            if (ClientRuntime.MessageService.AskQuestion("确定重置为默认密码吗？".L10N(), null))
            {
                var user = view.Current as User;
                var result = AppRuntime.Service.Resolve<IUserService>().ResetPassword(user.Id);
                // The text shown is whatever the service returned. No list reload follows.
                ClientRuntime.MessageService.ShowMessage(result, null);
            }
        }

    }
}
