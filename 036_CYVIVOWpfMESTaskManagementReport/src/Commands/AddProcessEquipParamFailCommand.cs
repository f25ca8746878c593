/*
 * Adds a fail row beneath the selected process equipment parameter, but only when that parameter
 * is flagged IsPoor. The new row's ProcessStepId is set to the parent's Id, which ties it to that
 * parameter row.
 */
namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    using CYVIVO;
    using CYVIVO.Domain;
    using CYVIVO.MES.ProcessEquipParams;
    using CYVIVO.Wpf;
    using CYVIVO.Wpf.Command;
    using CYVIVO.Wpf.MES.TaskManagement.Reports;

    [CYVIVO.Command(Label="添加", ImageName="AddEntity", GroupType=GroupType.Normal)]
    public class AddProcessEquipParamFailCommand : ListAddCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            ProcessEquipParamViewModel current = view.Parent?.Current as ProcessEquipParamViewModel;
            // The null test comes before IsPoor is read, so with no parent selected the command is
            // simply disabled.
            return (view.CanAddItem() && (current != null)) && current.IsPoor;
        }

        protected override Entity CreateNewItem()
        {
            ProcessEquipParamFailViewModel model = base.CreateNewItem() as ProcessEquipParamFailViewModel;
            ProcessEquipParamViewModel parentModel = base.View.Parent.Current as ProcessEquipParamViewModel;
            // The link is made before the item is returned, so the list receives a row already
            // tied to its parent.
            model.ProcessStepId = parentModel.Id;
            return model;
        }
    }
}
