/*
 * Starts the job for a print record whose dispatch task is still in the Dispatched state. It first
 * shows a login check built from this command's label and the PrintViewModel metadata, then passes
 * the resulting login view model to the record's StartJob.
 */
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MetaModel;
using CYVIVO.View;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Prints.Commands
{
    /// <summary>
    /// 开始作业命令
    /// </summary>
    [Command(ImageName = "Play", Label = "开始作业", ToolTip = "开始作业", GroupType = 10)]
    public class StartJobCommand : DetailViewCommand
    {
        /// <summary>
        /// Returns true only when the base check passes, the current record is a PrintViewModel, it
        /// has a dispatch task, and that task's status is exactly Dispatched.
        /// </summary>
        public override bool CanExecute(DetailLogicalView view)
        {
            var current = view.Current as PrintViewModel;
            return base.CanExecute(view) && current != null && current.DispatchTask != null &&
                   current.DispatchTask.TaskStatus == DispatchTaskStatus.Dispatched;
        }
        public override void Execute(DetailLogicalView view)
        {
            // Describes this command to the login step with its label, the PrintViewModel type
            // names and the entity label from the metamodel; ParentType is empty and Platform is
            // 1.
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

            // When IsPass is false the command returns and leaves the record unchanged.
            if (!loginViewModel.IsPass)
            {
                return;
            }

            var printViewModel = view.Current as PrintViewModel;

            // StartJob receives the login view model itself, not just a flag.
            printViewModel.StartJob(loginViewModel);

        }
    }
}
