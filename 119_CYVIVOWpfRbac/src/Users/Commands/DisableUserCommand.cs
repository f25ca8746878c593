/*
 * List command that disables the selected users after the operator confirms, then reloads the
 * list. CanExecute enables it only when something is selected and each selected User is Active.
 * Execute resolves UserController and disables the users one by one.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Users;
using CYVIVO.Security.Authentications;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Common;
using CYVIVO.Rbac.Users.Configs;
using CYVIVO.DataPortal;

namespace CYVIVO.Wpf.Rbac.Users.Commands
{
	[Command(ImageName = "DisableUsers", Label = "停用", ToolTip = "停用选中的用户",  DisplayMode = CommandDisplayMode.Text, GroupType = CommandGroupType.DraftEdit)]
	class DisableUserCommand : ListViewCommand
	{
		public override bool CanExecute(ListLogicalView view)
		{
            if (view.SelectedEntities.Any())
            {
                // OfType drops selected entities that are not User. So a non-empty selection
                // holding no User passes All and enables the command.
                return view.SelectedEntities.OfType<User>().All(p =>
                {
                    return p.State == State.Active;
                });
            }
            return false;
		}

		public override void Execute(ListLogicalView view)
		{
			var selectUsers = view.SelectedEntities;
			if (ClientRuntime.MessageService.AskQuestion("确定禁用选中的{0}个用户吗？".L10nFormat(selectUsers.Count())))
			{
				var userCtrl = AppRuntime.Service.Resolve<UserController>();
				// Each selected entity is cast to User here. The list is reloaded once, after
				// every DisableUser call, so the changed states show.
				foreach (User u in selectUsers)
				{
					userCtrl.DisableUser(u.Id);
				}
				view.DataLoader.ReloadDataAsync();
			}
		}
	}
}
