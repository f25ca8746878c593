using CYVIVO.Domain;
using CYVIVO.MES.FailRecords;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.MES.WIP.Repairs.Commands
{
    [Command(Label= "添加", ImageName= "AddEntity", GroupType= CommandGroupTypes.DialogFooter)]
    public class AddFailRecordCommand : ListAddCommand
    {
        /// <summary>
        /// Enabled only when the parent view's current item is a EvtatroRepairViewModel, so every new
        /// failure record has a repair to hang from.
        /// </summary>
        public override bool CanExecute(ListLogicalView view)
        {
            var rep = view.Parent?.Current as EvtatroRepairViewModel;

            return view.CanAddItem() && rep != null;
        }

        protected override Entity CreateNewItem()
        {
            var item = base.CreateNewItem() as FailRecordViewModel;
            // CanExecute has already checked this cast; calling CreateNewItem by another path
            // without a repair selected would throw here.
            var rep = View.Parent.Current as EvtatroRepairViewModel;
            // Copies the repair's work order onto the failure record; WorkOrderId.Value throws if
            // the repair has no work order.
            item.WorkOrderId = rep.WorkOrderId.Value;
            return item;
        }
    }
}
