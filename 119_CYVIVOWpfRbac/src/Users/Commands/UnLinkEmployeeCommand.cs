/*
 * Removes the employee link from the current user row after confirmation and then reloads the
 * list. The command is available only when that row has an EmployeeId.
 */
using CYVIVO.MetaModel;
using System;
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.Users;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Rbac.Users.Commands
{
    /// <summary>
    /// 解除关联员工
    /// </summary>
    [Command(ImageName = "LinkVariantOff", Label = "解除关联", ToolTip = "解除当前行用户关联的员工", GroupType = CommandGroupType.Import, Hierarchy = "关联员工")]
    public class UnLinkEmployeeCommand : ListViewCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            if (view.Current == null) return false;
            User user = view.Current.CastTo<User>();
            return user.EmployeeId.HasValue;
        }

        public override void Execute(ListLogicalView view)
        {
            User user = view.Current.CastTo<User>();
            // The prompt shows both the user code and the linked employee's code. CanExecute has
            // already required an EmployeeId on this user.
            bool result = ClientRuntime.MessageService.AskQuestion("确认解除 用户[{0}]与员工[{1}]的关联？".L10nFormat(user.Code, user.Employee.Code), "操作确认".L10N());
            if (result)
            {
                AppRuntime.Service.Resolve<UserController>().UnlinkEmployee(user.Id);
                // The reload starts after UnlinkEmployee returns, so the row shows the link
                // removed.
                view.DataLoader.ReloadDataAsync();
            }
        }
    }
}
