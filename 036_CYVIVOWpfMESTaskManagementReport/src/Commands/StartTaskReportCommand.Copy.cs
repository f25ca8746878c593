/*
 * Starts work on a task report whose dispatch task is still in Create status. A login check is
 * required. Once it passes, the report view model's StartWork is called without any login details.
 */
using CYVIVO;
using CYVIVO.View.Framework;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.View.Framework;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MetaModel;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    /// <summary>
    /// 开工
    /// </summary>
    [CommandAttribute(ImageName = "Play", Label = "任务开工", ToolTip = "任务开工", GroupType = 10)]
    public class StartTaskReportCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            var vm = view.Current as TaskReportViewModel;
            // Enabled only for a task report with a dispatch task in Create status.
            return base.CanExecute(view) && vm != null && vm.DispatchTask!=null && vm.DispatchTask.TaskStatus == DispatchTaskStatus.Create ;
        }

        public override void Execute(DetailLogicalView view)
        {
            #region 登录工程师
            // Identifies this command and the TaskReportViewModel entity to the login prompt, with
            // ModelName read from the entity's common model label.
            var logReq = new InitLoginModel
            {
                ParentType = "",
                CommandName = Label,
                FullName = typeof(TaskReportViewModel).FullName,
                ModelName = MetaModel.CommonModel.Entities.Find(typeof(TaskReportViewModel)).Label,
                ModelType = typeof(TaskReportViewModel).GetQualifiedName(),
                Platform = MarkType.Wpf
            };
            var login = new LoginViewModel(logReq);
            // The login acts only as a gate: a failed check stops the command here.
            if (!login.IsPass) return;
            #endregion

            var vm = view.Current as TaskReportViewModel;
            // Unlike the job and report commands, StartWork receives no login information.
            vm.StartWork();
        }
    }
}
