/*
 * List toolbar command that, once the user confirms, sets each selected state-bearing entity to
 * Disabled and saves it. CanExecute enables the button when something is selected and no selected
 * state entity is already disabled.
 */
namespace CYVIVO.Wpf.Common.Commands
{
    using System;
    using System.Linq;


    using CYVIVO;
    using CYVIVO.Domain;
    using CYVIVO.Wpf.Command;

    [global::CYVIVO.Command(ImageName = "Cancel", Label = "禁用", ToolTip = "禁用选中行数据", GroupType = CYVIVO.GroupType.ListToolbarCommand3)]
    public class DisableCommand : ListViewCommand
    {
        public override void Execute(ListLogicalView view)
        {
            if (ClientRuntime.MessageService.AskQuestion("确定禁用选中的资料?".L10N(), null))
            {
                foreach (var entity in view.SelectedEntities.OfType<IStateEntity>())
                {
                    entity.State = State.Disabled;
                    // Each entity is saved in its own call. If a later save throws, the earlier
                    // rows stay saved.
                    RepositoryFactory.Save((Entity)entity);
                }
            }
        }

        public override bool CanExecute(ListLogicalView view)
        {
            if (view != null && view.SelectedEntities.Any())
            {
                // Selected rows that are not IStateEntity are skipped. If none are state entities,
                // All over the empty sequence returns true. With one Enabled and one Disabled row
                // selected, the result is false.
                return view.SelectedEntities.OfType<IStateEntity>().All(p => p.State != State.Disabled);
            }

            return false;
        }
    }
}
