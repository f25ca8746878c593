/*
 * Adds a detail-view command that asks for confirmation and then unlocks the displayed user
 * through UserController by its UserId.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.Command;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Utilities;
using CYVIVO.Rbac.Users;
using CYVIVO.Services;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Rbac.Security.Commands
{
    [Command(ImageName = "Unlock", Label = "解锁", ToolTip = "解锁选中的用户",
        GroupType = CommandGroupType.Custom)]
    internal class UnlockUserCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            if (!(view.Current is UserSecurity me))
            {
                return false;
            }

            // The command is enabled only when the current item is a UserSecurity with an
            // UnlockTime value.
            return me.UnlockTime != null;
        }

        public override void Execute(DetailLogicalView view)
        {
            // Declining the question leaves the user unchanged, and no controller call is made.
            if (ClientRuntime.MessageService.AskQuestion("确定解锁选中的用户吗？"))
            {
                var ctr = RF.Resolve<UserController>();
                ctr.UnlockUser((view.Current as UserSecurity).UserId);
            }
        }
    }
}
