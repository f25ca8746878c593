/*
 * When a new document is created from the list, it links the document to the collection currently
 * selected in the parent view. It also attaches the shared document property-change handler before
 * the base command finishes.
 */
using CYVIVO.Domain;
using CYVIVO.ESop.Documents;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.ESop.Documents.Commands
{
    [Command(ImageName = "AddEntity", Label = "添加", ToolTip = "添加文档",
        Gestures = "Ctrl+Shift+N",GroupType = 10)]
    public class AddDocumentCommand : ListAddCommand
    {
        protected override void OnItemCreated(Entity entity)
        {
             
            var documentChanged = AppRuntime.Service.Resolve<DocumentPropertyChanged>();
            (entity as Document).DocumentCollection = View.Parent.Current as DocumentCollection;
             
            (entity as ManagedPropertyObject).PropertyChanged -=
                documentChanged.OnDocumentPropertyChanged;
            (entity as ManagedPropertyObject).PropertyChanged +=
                documentChanged.OnDocumentPropertyChanged;
            base.OnItemCreated(entity);
        }
    }
}
