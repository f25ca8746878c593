/*
 * Switches the work order that a workstation is running. After a login check passes, it opens a
 * selection dialog built from the TaskReportSelectView layout around a ChangeWorkOrderViewModel
 * for the current workcell. When that dialog closes with Result 0, the data collection view model
 * moves the workcell to the chosen order, unless the choice is empty or unchanged.
 */
using System;
namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    using CYVIVO;
    using CYVIVO.MetaModel;
    using CYVIVO.Wpf;
    using CYVIVO.Wpf.Command;
    using CYVIVO.Wpf.MES.TaskManagement.Reports;
    using CYVIVO.Wpf.MES.WIP;
    using CYVIVO.View.Workbench;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    [Command(ImageName="Magnify", Label="切换在制工单", ToolTip="切换在制工单", GroupType=GroupType.Normal)]
    public class ChangeWorkOrderCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            // Enabled only on a data collection detail view, because Execute needs
            // DataCollectionViewModel.GetWorkcell.
            return (base.CanExecute(view) && (view.Current is DataCollectionViewModel));
        }

        public override void Execute(DetailLogicalView view)
        {
            // The login request carries this command's label and the TaskReportViewModel entity;
            // ModelName is that entity's registered label in the common model.
            InitLoginModel loginModel = new InitLoginModel {
                ParentType = "",
                CommandName = base.Label,
                FullName = typeof(TaskReportViewModel).FullName,
                ModelName = CommonModel.Entities.Find(typeof(TaskReportViewModel)).Label,
                ModelType = typeof(TaskReportViewModel).GetQualifiedName(),
                Platform = 1
            };
            LoginViewModel loginViewModel = new LoginViewModel(loginModel);
            // The rest runs only when IsPass is true after the login view model is constructed;
            // otherwise the command does nothing.
            if (loginViewModel.IsPass)
            {
                // Reads base.View rather than the view parameter; CanExecute has already required
                // the current item to be a DataCollectionViewModel.
                DataCollectionViewModel model = base.View.Current as DataCollectionViewModel;
                CYVIVO.MES.WIP.Workcell workcell = model.GetWorkcell();
                ChangeWorkOrderViewModel changeWorkOrderView = new ChangeWorkOrderViewModel(workcell);
                // The selection layout is resolved with the calling view's ModuleKey.
                ControlResult control = new DetailsUITemplate(typeof(ChangeWorkOrderViewModel), "TaskReportSelectView", view.ModuleKey).CreateUI();
                control.MainView.Data = changeWorkOrderView;
                WorkbenchExtension.ShowDialog(ClientRuntime.Workbench, control, delegate (CYVIVO.View.Workbench.IDialogContent w) {
                    w.Title = "选择当前工位要切换到的工单".L10N();
                    w.Height = 150.0;
                    w.Width = 350.0;
                    w.Closing += delegate (object s, CancelEventArgs e) {
                        // Only Result 0 triggers a change; any other result closes the dialog and
                        // leaves the work order as it was.
                        if (w.Result == 0)
                        {
                            // Selecting nothing, or the order already in WorkOrderId, returns
                            // early, so reselecting the same order makes no call.
                            if ((changeWorkOrderView.WorkOrder == null) || (changeWorkOrderView.WorkOrder.Id == model.WorkOrderId))
                            {
                                return;
                            }
                            // Uses the workcell and model captured before the dialog opened, so
                            // the change applies to the workstation that was current when the
                            // command started.
                            model.ChangeWorkStationWorkOrder(workcell, changeWorkOrderView.WorkOrder.Id);
                        }
                    };
                });
            }
        }
    }
}
