/*
 * When a document is opened for editing, it attaches the shared document property-change handler
 * before the base edit step runs.
 */
using CYVIVO.Domain;
using CYVIVO.ESop.Documents;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.ESop.Documents.Commands
{
    [Command(Label = "编辑", GroupType = 10, ImageName = "EditEntity", Location = CommandLocation.ContextMenu, Gestures = "Ctrl+Shift+E")]
    public class EditDocumentCommand : ListEditCommand
    {
        protected override void OnEditting(Entity editEntity)
        {
            var documentChanged = AppRuntime.Service.Resolve<DocumentPropertyChanged>(); 
            (editEntity as ManagedPropertyObject).PropertyChanged -=
                documentChanged.OnDocumentPropertyChanged;
            (editEntity as ManagedPropertyObject).PropertyChanged +=
                documentChanged.OnDocumentPropertyChanged;
            base.OnEditting(editEntity);
        }
    }
}
