/*
 * Enables the selected users after a confirmation prompt. It calls UserController.EnableUser once
 * for each selected entity and then starts an asynchronous reload of the list.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Users;
using CYVIVO.Wpf.Command;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Wpf.Rbac.Users.Commands
{
    /// <summary>
    /// 启用用户
    /// </summary>
    [Command(ImageName = "EnableUsers", Label = "启用", ToolTip = "启用选中的用户", DisplayMode = CommandDisplayMode.Both,GroupType =CommandGroupType.Import)]
    class EnableUserCommand : ListViewCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            // Requires a non-empty selection in which every User has State.Disable. OfType skips
            // non-User entities, so they do not disable the command.
            return view.SelectedEntities.Any() && view.SelectedEntities.OfType<User>().All(p => p.State == State.Disable);
        }

        public override void Execute(ListLogicalView view)
        {
            IList<Entity> entities = view.SelectedEntities;
            bool result = ClientRuntime.MessageService.AskQuestion("确定启用选中的{0}个用户吗？".L10nFormat(entities.Count), null);
            if (result)
            {
                var controller = AppRuntime.Service.Resolve<UserController>();
                // The foreach casts every selected entity to User, so this loop expects the
                // selection to contain only users.
                foreach (User entity in entities)
                {
                    controller.EnableUser(entity.Id);
                }
                // The reload starts only after all EnableUser calls have returned, and it is not
                // awaited here.
                view.DataLoader.ReloadDataAsync();
            }
        }
    }
}
