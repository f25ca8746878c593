/*
 * Runs task start-up for a print record whose dispatch task is in the Started state. It shows the
 * same kind of login check as the job-start command, built from this command's label and the
 * PrintViewModel metadata. Only when that check passes does it call StartWork on the current
 * record.
 */
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MetaModel;
using CYVIVO.View;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Prints.Commands
{
    /// <summary>
    /// 任务开工命令
    /// </summary>
    [Command(ImageName = "Play", Label = "任务开工", ToolTip = "任务开工", GroupType = 10)]
    public class StartTaskReportCommand : DetailViewCommand
    {
        /// <summary>
        /// Enabled only for a current PrintViewModel with a dispatch task whose status is Started;
        /// the job-start command instead requires Dispatched.
        /// </summary>
        public override bool CanExecute(DetailLogicalView view)
        {
            var current = view.Current as PrintViewModel;
            return base.CanExecute(view) && current != null && current.DispatchTask != null &&
                   current.DispatchTask.TaskStatus == DispatchTaskStatus.Started;
        }
        public override void Execute(DetailLogicalView view)
        {
            // This has the same login description as the job-start command; only CommandName
            // differs, through this command's own label.
            var initLoginJobModel = new WIP.InitLoginModel
            {
                ParentType = "",
                CommandName = this.Label,
                FullName = typeof(PrintViewModel).FullName,
                ModelName = CommonModel.Entities.Find(typeof(PrintViewModel)).Label,
                ModelType = typeof(PrintViewModel).GetQualifiedName(),
                Platform = 1
            };
            var loginViewModel = new WIP.LoginViewModel(initLoginJobModel);

            // A failed login check returns before StartWork runs.
            if (!loginViewModel.IsPass)
            {
                return;
            }

            var printViewModel = view.Current as PrintViewModel;

            // Unlike StartJob, StartWork takes no argument, so the login result is used only as a
            // gate.
            printViewModel.StartWork();

        }
    }
}
