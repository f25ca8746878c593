/*
 * Adds a detail-view function command that moves the current work station to a different work
 * order. CanExecute enables it only when the detail view's current item is a MoveViewModel.
 * Execute first checks the fail process records, then opens a dialog bound to a
 * ChangeWorkOrderViewModel built from the station's workcell. If the dialog closes with OK on a
 * different order, it switches the order and reloads the move view's lists, report quantity and
 * tip.
 */
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.Wpf.Command;
using CYVIVO.View;
using CYVIVO.MetaModel;
using CYVIVO.View.Workbench;
using CYVIVO.CSM;
using CYVIVO.Wpf.MES.TaskManagement.Reports;
using System;
namespace CYVIVO.Wpf.MES.WIP
{
   [CommandAttribute(GroupType = DetailGroupType.Function, Label = "切换在制工单",ToolTip= "切换在制工单", ImageName = "Magnify")]
    public class MoveChangeWorkOrderCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            return base.CanExecute(view) && view.Current is WIP.Moves.MoveViewModel;
        }

        public override void Execute(DetailLogicalView view)
        {
            Moves.MoveViewModel viewModel = View.Current as Moves.MoveViewModel;

            // Stops before any dialog opens when CheckFailProcessRecord returns false.
            if (!viewModel.CheckFailProcessRecord())
                return;

            var workcell = viewModel.GetWorkcell();
            var changeWorkOrderView = new ChangeWorkOrderViewModel(workcell);
            var template = new DetailsUITemplate(typeof(ChangeWorkOrderViewModel), "DetailsView", view.ModuleKey);

            var result = template.CreateUI();
            result.MainView.Data = changeWorkOrderView;

            ClientRuntime.Workbench.ShowDialog(result, (w) =>
            {
                w.Title = "选择当前工位要切换到的工单".L10N();
                w.Height = 350;
                w.Width = 550;
                // The switch lives in the Closing handler, so it runs once, when the dialog
                // closes, and only for an Ok result.
                w.Closing += (s, e) =>
                {
                    if (w.Result == CYVIVO.Wpf.DialogResult.Ok)
                    {
                        // Choosing no order, or the order already in use, leaves the station
                        // unchanged and skips every reload.
                        if (changeWorkOrderView.WorkOrder == null || changeWorkOrderView.WorkOrder.Id == viewModel.WorkOrderId)
                        {
                            return;
                        }
                        viewModel.ChangeWorkStationWorkOrder(workcell, changeWorkOrderView.WorkOrder.Id);
                        // The reloads follow ChangeWorkStationWorkOrder in this order.
                        viewModel.LoadEquipParamList();
                        viewModel.LoadCalibrateModelList();
                        viewModel.LoadFailProcessRecordList();
                        viewModel.LoadReportQty();
                        viewModel.ShowTips("请扫描条码");
                    }
                };
             
              
            });
        }
    }
}
