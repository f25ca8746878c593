/*
 * Enable command for print templates. After confirmation it passes the selected templates' ids to
 * the print controller in one call, instead of saving each entity. It then reruns the list query.
 * The enable check is inherited from EnableCommand.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Wpf.Command;
using System;
using System.Linq;

namespace CYVIVO.Wpf.Common.Commands
{
    [CYVIVO.Command(ImageName = "Play", Label = "启用", ToolTip = "启用选中行数据", GroupType = CYVIVO.GroupType.ListToolbarCommand3)]
    public class TemplateEnableCommand : EnableCommand
    {
        public override void Execute(ListLogicalView view)
        {
            if (ClientRuntime.MessageService.AskQuestion("确定启用选中的资料?".L10N(), null))
            {
                var templateIds = view.SelectedEntities.OfType<IStateEntity>()
                    .Select(m => (m as PrintTemplate).Id).ToArray(); // 需要启用的模板ID

                AppRuntime.Service.Resolve<PrintsController>().ChangePintTemplateState(templateIds, true);

                // The view's entities are not changed locally, so the query is rerun to show their
                // new state.
                view.QueryView.TryExecuteQuery();
            }
        }
    }
}
