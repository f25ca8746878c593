/*
 * Toolbar command, enabled only in workstation-selection mode, that opens a dialog for picking the
 * work order the current workstation should switch to. The choice is applied only when the dialog
 * closes with OK.
 */
using DevExpress.Xpf.Core;
using CYVIVO.MES.WorkOrders;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.MES.WIP.Repairs.Commands
{
    [Command(ImageName = "Magnify", Label = "切换在制工单", ToolTip = "切换在制工单", GroupType =DXToolBarItemAlignment.Left)]
    public class EvtatroRepairChangeWorkOrderCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            EvtatroRepairViewModel model = view.Current as EvtatroRepairViewModel;
            return base.CanExecute(view) && model != null && model.ScanMode == EvtatroRepairScanMode.SelectWorkStation;
        }

        public override void Execute(DetailLogicalView view)
        {
            var model = View.Current as DataCollectionViewModel;
            // The workcell is fetched once and shared by the dialog's view model and the final
            // switch call, so both refer to the same workstation.
            var workcell = model.GetWorkcell();
            var changeWorkOrderView = new MES.TaskManagement.Reports.ChangeWorkOrderViewModel(workcell);
            var template = new DetailsUITemplate(typeof(MES.TaskManagement.Reports.ChangeWorkOrderViewModel),
                MES.TaskManagement.Reports.ChangeWorkOrderViewModelExtViewConfig.TaskReportSelectView, view.ModuleKey);
            var result = template.CreateUI();
            result.MainView.Data = changeWorkOrderView;
            // The dialog is sized 550 by 350 and its content is the ChangeWorkOrderViewModel
            // created above. The selected order is read back from that same object.
            ClientRuntime.Workbench.ShowDialog(result, w =>
            {
                w.Title = "选择当前工位要切换到的工单".L10N();
                w.Height = 350;
                w.Width = 550;
                // The switch is made in Closing, once the dialog result is known, so cancelling or
                // closing without OK changes nothing.
                w.Closing += (s, e) =>
                {
                        if (w.Result == DialogResult.OK)
                        {
                            // If nothing is selected, or the selected order is the one already in
                            // use, the workstation is left as it is.
                            if (changeWorkOrderView.WorkOrder == null || changeWorkOrderView.WorkOrder.Id == model.WorkOrderId)
                            {
                                return;
                            }
                            model.ChangeWorkStationWorkOrder(workcell, changeWorkOrderView.WorkOrder.Id);
                        }
                };
            });
        }
    }
}
