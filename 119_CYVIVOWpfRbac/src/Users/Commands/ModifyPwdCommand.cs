/*
 * Runs the change-password flow for the current user row through ChangePwd.Execute. Any exception
 * from it is shown as a message instead of being passed on.
 */
using System.Windows;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Users;
using CYVIVO.Security;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Rbac.Users.Commands
{
    /// <summary>
    /// 修改密码
    /// </summary>
    [Command(ImageName = "ModifyPassword", Label = "修改密码", ToolTip = "修改当前行用户的密码", GroupType = CommandGroupType.Security, Hierarchy = "安全性")]
    class ModifyPwdCommand : ListViewCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            return view.Current != null;
        }

        public override void Execute(ListLogicalView view)
        {
            try
            {
                ChangePwd.Execute(((view.Current as User).Id));
            }
            catch (System.Exception ex)
            {

                // Only the exception message is displayed, and the command then ends normally.
                ClientRuntime.MessageService.ShowMessage(ex.Message, null);
            }


        }
    }
}
