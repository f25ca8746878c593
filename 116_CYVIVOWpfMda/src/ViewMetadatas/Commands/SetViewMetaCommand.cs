/*
 * Provides a customization command that opens a details dialog for editing a copy of a view's
 * metadata. It also provides four list delete commands, and each allows deletion only of a row
 * that is already persisted. CustomizeUICommand fills a new EntityViewMetadataVer from the logical
 * view and shows it in a dialog built from the DetailsView template. Before a dirty dialog is
 * closed without a result, it asks the user to confirm. Each delete command casts the current row
 * to its own metadata type before it checks the row's persistence status.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Mda.Metadatas.Views;
using CYVIVO.MetaModel.View;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Mda.ViewMetadatas.Commands
{
    [Command(ImageName = "ConfigItem", Label = "界面设置", ToolTip = "界面配置功能", DisplayMode = CommandDisplayMode.ListAndEntityViewFooter, GroupType = CommandGroupType.Generic)]
    public class CustomizeUICommand : ViewCommand
    {
        public override void Execute(LogicalView view)
        {
            var viewMeta = new EntityViewMetadataVer();
            var dlg = new DetailsUITemplate(typeof(EntityViewMetadataVer), "DetailsView");
            var ui = dlg.CreateUI();
            MetaValuesAssignmentMethod.AssignMetaValues(view, viewMeta);
            // Marking the newly filled object as saved makes the copied view values its baseline,
            // so the IsDirty check at closing reflects only edits made in the dialog.
            viewMeta.MarkSaved();

            ui.MainView.Data = viewMeta;
            WorkbenchExtension.ShowDialog(ClientRuntime.Workbench, ui, w =>
            {
                w.Title = "定制".L10N() + " " + view.Meta.Label;
                // The dialog's own commands are removed, and the Closing handler below checks for
                // a Result of None to detect a close that was never confirmed.
                w.Commands.Clear();
                w.Closing += (o, e) =>
                {
                    // Only a close that is unconfirmed and has pending edits prompts the user;
                    // answering no sets e.Cancel, which keeps the dialog and its edits open.
                    if (w.Result == DialogResult.None && ui.MainView.Current.IsDirty)
                    {
                        if (!ClientRuntime.MessageService.AskQuestion("直接退出将不会保存数据，是否退出？".L10N()))
                            e.Cancel = true;
                    }
                };
            });
        }
    }

    [Command(ImageName = "DeleteEntity", Label = "删除", ToolTip = "删除数据", Gestures = "Delete", GroupType = CommandGroupType.Data)]
    public class DeletePropertyCommand : ListDeleteCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            // With no selection, deletion is disabled; otherwise only a row whose status is
            // Persistent can be deleted, and a new unsaved row cannot.
            if (view.Current == null)
                return false;
            else
            {
                return (view.Current as EntityPropertyViewMetadataVer).PersistenceStatus == PersistenceStatus.Persistent;
            }
        }
    }
    [Command(ImageName = "DeleteEntity", Label = "删除", ToolTip = "删除数据", Gestures = "Delete", GroupType = CommandGroupType.Data)]
    public class DeleteChildPropertyCommand : ListDeleteCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            if (view.Current == null)
                return false;
            else
            {
                return (view.Current as EntityChildrenPropertyViewMetadataVer).PersistenceStatus == PersistenceStatus.Persistent;
            }
        }
    }
    [Command(ImageName = "DeleteEntity", Label = "删除", ToolTip = "删除数据", Gestures = "Delete", GroupType = CommandGroupType.Data)]
    public class DeleteDetailGroupCommand : ListDeleteCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            if (view.Current == null)
                return false;
            else
            {
                return (view.Current as DetailPropertyGroupVer).PersistenceStatus == PersistenceStatus.Persistent;
            }
        }
    }
    [Command(ImageName = "DeleteEntity", Label = "删除", ToolTip = "删除数据", Gestures = "Delete", GroupType = CommandGroupType.Data)]
    public class DeleteViewMetaCommand : ListDeleteCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            if (view.Current == null)
                return false;
            else
            {
                return (view.Current as CommandMetadataVer).PersistenceStatus == PersistenceStatus.Persistent;
            }
        }
    }
}
