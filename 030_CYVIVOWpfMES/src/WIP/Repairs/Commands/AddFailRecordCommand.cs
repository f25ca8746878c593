/*
 * Lets a user add fail records under a repair. The add command is enabled only when the list
 * allows adding and the parent view's current item is an EvtatroRepairViewModel. Each new
 * FailRecordViewModel copies that repair's WorkOrderId.
 */
namespace CYVIVO.Wpf.MES.WIP.Repairs.Commands
{
    using CYVIVO.Common;
    using CYVIVO.Domain;
    using CYVIVO.MES.FailRecords;
    using CYVIVO.MES.TaskManagement.Repairs.ViewModels;
    using CYVIVO.MES.WorkOrders;
    using CYVIVO.Services;
    using CYVIVO.Util;
    using CYVIVO.Wpf.Command;
    using CYVIVO.Wpf.MES.WIP.Repairs.Behaviors;
    using System.Transactions;

    [CYVIVO.CommandAttribute(Label = "添加", GroupType = CommandGroupType.Combination, ImageName = "AddEntity")]
    public class AddFailRecordCommand : ListAddCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            var repair = view.Parent?.Current as EvtatroRepairViewModel;
            return view.CanAddItem() && repair != null;
        }

        protected override Entity CreateNewItem()
        {
            var newItem = base.CreateNewItem() as FailRecordViewModel;
            // The cast relies on the CanExecute check. WorkOrderId.Value throws if the repair has
            // no work order yet.
            var repair = View.Parent.Current as EvtatroRepairViewModel;
            newItem.WorkOrderId = repair.WorkOrderId.Value;
            return newItem;
        }
    }
}
