/*
 * Creates a traceability sub-lot while the current task report's dispatch task is Executing and a
 * login check has passed. The report view model is reset and given a new record number from
 * ReportController. It is then shown in a CreateChildLotView dialog that edits it in place. When
 * the dialog closes with Result 0, the view model creates the sub-lot record under the logged-in
 * employee.
 */
namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    using CYVIVO;
    using CYVIVO.MES.TaskManagement.Dispatchs;
    using CYVIVO.MES.TaskManagement.Reports;
    using CYVIVO.MetaModel;
    using CYVIVO.Wpf;
    using CYVIVO.Wpf.Command;
    using CYVIVO.Wpf.MES.TaskManagement.Reports;
    using CYVIVO.Wpf.MES.WIP;
    using CYVIVO.View.Workbench;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    [Command(ImageName="AddEntity", Label="创建追溯子批", ToolTip="创建追溯子批", GroupType=GroupType.Normal)]
    public class CreateChildBatchCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            TaskReportViewModel current = view.Current as TaskReportViewModel;
            // Disabled unless the current item is a task report whose dispatch task exists and has
            // status Executing.
            return (base.CanExecute(view) && (((current != null) && (current.DispatchTask != null)) && (current.DispatchTask.TaskStatus == DispatchTaskStatus.Executing)));
        }

        public override void Execute(DetailLogicalView view)
        {
            // The login request names this command and the TaskReportViewModel entity, with
            // ModelName taken from the entity's label in the common model.
            InitLoginModel loginModel = new InitLoginModel {
                ParentType = "",
                CommandName = base.Label,
                FullName = typeof(TaskReportViewModel).FullName,
                ModelName = CommonModel.Entities.Find(typeof(TaskReportViewModel)).Label,
                ModelType = typeof(TaskReportViewModel).GetQualifiedName(),
                Platform = 1
            };
            LoginViewModel login = new LoginViewModel(loginModel);
            // Everything below runs only after a passed login; a failed one leaves the report
            // untouched.
            if (login.IsPass)
            {
                TaskReportViewModel vm = view.Current as TaskReportViewModel;
                try
                {
                    // Item, lot number and serial list are cleared so the dialog opens with a
                    // blank sub-lot. Since vm itself is the dialog's data, the user's input is
                    // written straight back to it.
                    vm.ItemLotNo = null;
                    vm.ItemId = null;
                    vm.Item = null;
                    vm.SubLotRecordSnList.Clear();
                    // A fresh number is fetched before the dialog opens, so each run consumes one,
                    // whether or not the sub-lot is finally created.
                    vm.RetrospectNo = AppRuntime.Service.Resolve<ReportController>().GetSubLotRecordNo();
                    // The layout is looked up from the view model's runtime type and the calling
                    // view's ModuleKey.
                    ControlResult control = new DetailsUITemplate(((object) vm).GetType(), "CreateChildLotView", view.ModuleKey).CreateUI();
                    control.MainView.Data = vm;
                    WorkbenchExtension.ShowDialog(ClientRuntime.Workbench, control, delegate (CYVIVO.View.Workbench.IDialogContent w) {
                        w.Width = 800.0;
                        w.Height = 500.0;
                        w.DefaultButton = 0x7ca;
                        w.Title = "创建追溯子批";
                        w.Closing += delegate (object s, CancelEventArgs e) {
                            // Only Result 0 creates the record; other results just close the
                            // dialog.
                            if (w.Result == 0)
                            {
                                // Null when the login carries no LoginUser, in which case the
                                // record is created without an employee id.
                                var loginUserEmployeeId = login.LoginUser?.EmployeeId;
                                vm.CreateSubLotRecord(loginUserEmployeeId);
                            }
                        };
                    });
                }
                catch (Exception exception)
                {
                    // Exceptions from the reset, the number request or the dialog setup are shown
                    // as a message on the view model.
                    vm.ShowError(exception.Message);
                }
            }
        }
    }
}
