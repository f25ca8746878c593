/*
 * Starts the job on the current task report when its dispatch task is Executing. A login is
 * requested first. When it passes, the login view model is handed to the report's StartJob, which
 * does the actual work.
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

    [Command(ImageName="Play", Label="开始作业", ToolTip="开始作业", GroupType=GroupType.Normal)]
    public class StartJobCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            TaskReportViewModel current = view.Current as TaskReportViewModel;
            // Disabled unless the current item is a task report with a dispatch task whose status
            // is Executing.
            return (base.CanExecute(view) && (((current != null) && (current.DispatchTask != null)) && (current.DispatchTask.TaskStatus == DispatchTaskStatus.Executing)));
        }

        public override void Execute(DetailLogicalView view)
        {
            // The login request identifies this command by its label and the TaskReportViewModel
            // entity by type name, qualified name and registered label.
            InitLoginModel loginModel = new InitLoginModel {
                ParentType = "",
                CommandName = base.Label,
                FullName = typeof(TaskReportViewModel).FullName,
                ModelName = CommonModel.Entities.Find(typeof(TaskReportViewModel)).Label,
                ModelType = typeof(TaskReportViewModel).GetQualifiedName(),
                Platform = 1
            };
            LoginViewModel loginViewModel = new LoginViewModel(loginModel);
            // Nothing happens unless IsPass is true after the login view model is built.
            if (loginViewModel.IsPass)
            {
                TaskReportViewModel vm = view.Current as TaskReportViewModel;
                // The login view model is passed on whole rather than just the user id.
                vm.StartJob(loginViewModel);
            }
        }
    }
}
