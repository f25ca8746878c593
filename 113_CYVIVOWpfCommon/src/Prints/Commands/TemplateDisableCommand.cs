/*
 * Disables the selected print templates after the user confirms. Their Ids are sent to the prints
 * controller with a false state flag, and the list query then runs again so the grid shows the new
 * states.
 */
using System;
using System.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Common.Commands;

namespace CYVIVO.Wpf.Common.Prints.Commands
{
    [Command(ImageName = "Cancel", Label = "禁用", ToolTip = "禁用选中行数据", GroupType = 30)]
    public class TemplateDisableCommand : DisableCommand
    {
        public  override void Execute(ListLogicalView view)
        {
            if (ClientRuntime.MessageService.AskQuestion("确定禁用选中的资料?".L10N(), null))
            {
                // Selected entities are first filtered to IStateEntity, and their Ids are
                // collected as doubles for ChangePintTemplateState.
                double[] ids = view.SelectedEntities.OfType<IStateEntity>().Select(m => (m as PrintTemplate).Id).ToArray();
                AppRuntime.Service.Resolve<PrintsController>().ChangePintTemplateState(ids, false);
                view.QueryView.TryExecuteQuery();
            }
        }
    }
}
