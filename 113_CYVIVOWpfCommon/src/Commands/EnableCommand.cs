/*
 * Counterpart of the disable command. After confirmation it sets each selected state-bearing
 * entity to Enabled and saves it. CanExecute enables the button when the selection is non-empty
 * and no selected state entity is already enabled.
 */
namespace CYVIVO.Wpf.Common.Commands
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using CYVIVO;
    using CYVIVO.Domain;
    using CYVIVO.Wpf.Command;

    [global::CYVIVO.Command(ImageName = "Play", Label = "启用", ToolTip = "启用选中行数据", GroupType = CYVIVO.GroupType.ListToolbarCommand3)]
    public class EnableCommand : ListViewCommand
    {
        public override void Execute(ListLogicalView view)
        {
            if (ClientRuntime.MessageService.AskQuestion("确定启用选中的资料?".L10N(), null))
            {
                foreach (var entity in view.SelectedEntities.OfType<IStateEntity>())
                {
                    entity.State = State.Enabled;
                    // The cast to Entity is needed because Save takes an Entity, while the loop
                    // variable is typed as IStateEntity.
                    RepositoryFactory.Save((Entity)entity);
                }
            }
        }

        public override bool CanExecute(ListLogicalView view)
        {
            if (view != null && view.SelectedEntities.Any())
            {
                // For example, selecting two Disabled rows gives true, but adding one Enabled row
                // gives false. A selection with no IStateEntity rows gives true.
                return view.SelectedEntities.OfType<IStateEntity>().All(p => p.State != State.Enabled);
            }

            return false;
        }
    }
}
