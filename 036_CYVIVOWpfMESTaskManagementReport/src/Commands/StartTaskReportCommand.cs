/*
 * Starts work on a task report whose dispatch task is in Dispatched status. After a passed login
 * check, the report view model's StartWork carries out the start; the login itself is not passed
 * on.
 */
namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    using System;
    using CYVIVO;
    using CYVIVO.MES.TaskManagement.Dispatchs;
    using CYVIVO.MetaModel;
    using CYVIVO.Wpf;
    using CYVIVO.Wpf.Command;
    using CYVIVO.Wpf.MES.TaskManagement.Reports;
    using CYVIVO.Wpf.MES.WIP;
    using System.Runtime.CompilerServices;

    [Command(ImageName="Play", Label="任务开工", ToolTip="任务开工", GroupType=GroupType.Normal)]
    public class StartTaskReportCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            TaskReportViewModel current = view.Current as TaskReportViewModel;
            // All of these must hold: a task report is current, it has a dispatch task, and that
            // task's status is Dispatched.
            return (base.CanExecute(view) && (((current != null) && (current.DispatchTask != null)) && (current.DispatchTask.TaskStatus == DispatchTaskStatus.Dispatched)));
        }

        public override void Execute(DetailLogicalView view)
        {
            // The login request carries this command's label and the TaskReportViewModel entity's
            // full name, qualified name and common model label.
            InitLoginModel loginModel = new InitLoginModel {
                ParentType = "",
                CommandName = base.Label,
                FullName = typeof(TaskReportViewModel).FullName,
                ModelName = CommonModel.Entities.Find(typeof(TaskReportViewModel)).Label,
                ModelType = typeof(TaskReportViewModel).GetQualifiedName(),
                Platform = 1
            };
            LoginViewModel loginViewModel = new LoginViewModel(loginModel);
            // The start happens only when IsPass is true; a failed login ends the command
            // silently.
            if (loginViewModel.IsPass)
            {
                TaskReportViewModel vm = view.Current as TaskReportViewModel;
                // StartWork is called without any user details, so the login serves only as a
                // gate.
                vm.StartWork();
            }
        }
    }
}
