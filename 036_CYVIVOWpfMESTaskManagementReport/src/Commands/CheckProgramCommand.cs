/*
 * Opens a dialog for reviewing test programs for the current task report's work order. The command
 * is enabled only when the workstation's process is of type 测试工序. Execute copies the work order,
 * its product code, name and specification, and the workcell's station into a new
 * CheckProgramViewModel. It then builds a details UI for that type, binds the data and shows it as
 * a 1200 by 800 dialog.
 */
using CYVIVO.Wpf;
using CYVIVO.Wpf.Command;

using CYVIVO.MES.Programfiles;
using CYVIVO.MES.Programfiles.ViewModels;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Tech.Processs;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.MES.WIP;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    [Command(ImageName = "ClipboardVariantText", Label = "查阅程序", ToolTip = "查阅程序", GroupType = CommandGroupType.DataOperation)]
    public class CheckProgramCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            var taskReportViewModel = view.Current as TaskReportViewModel;
            // The && chain short-circuits, so Workstation.Process is read only after the view
            // model cast has succeeded.
            return base.CanExecute(view) && taskReportViewModel != null
                                         && taskReportViewModel.Workstation.Process.Type == ProcessType.测试工序;
        }

        public override void Execute(DetailLogicalView view)
        {

            var viewModel = view.Current as TaskReportViewModel;
            // The workcell is fetched here but used only later, for StationId.
            var workcell = viewModel.GetWorkcell();
            // Without a scanned work order, a localized error is shown and no dialog opens.
            if (viewModel.WorkOrder is null)
            {
                ClientRuntime.MessageService.ShowError("请先扫描工单！".L10N());
                return;
            }
            CheckProgramViewModel programPackage = new CheckProgramViewModel();
            programPackage.WorkOrder = viewModel.WorkOrder;
            programPackage.WorkOrderId = viewModel.WorkOrderId;
            // The product fields are copied from WorkOrder.Product, so they reflect the work order
            // at the moment of the click.
            programPackage.ItemCode = viewModel.WorkOrder.Product.Code;
            programPackage.ItemName = viewModel.WorkOrder.Product.Name;
            programPackage.SpecificationModel = viewModel.WorkOrder.Product.SpecificationModel;
            programPackage.StationId = workcell.StationId;


            DetailsUITemplate template = new DetailsUITemplate(typeof(CheckProgramViewModel), "DetailsView", view.ModuleKey);
            ControlResult result = template.CreateUI();
            // The UI is created first and the prepared view model is then attached as the main
            // view's data.
            result.MainView.Data = programPackage;

            ClientRuntime.Workbench.ShowDialog(result, w =>
            {
                w.Width = 1200;
                w.Height = 800;
                w.Title = "查阅程序";
                // The default dialog buttons are cleared so that only a localized cancel button
                // remains.
                w.Commands.Clear();
                w.Commands.Add("取消".L10N());
            });

        }
    }
}
