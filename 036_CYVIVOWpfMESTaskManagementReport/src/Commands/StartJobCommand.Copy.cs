/*
 * Starts the job on the current task report once its dispatch task is Issued and a login check has
 * passed. The view model's StartJob receives the login view model itself, not just an id.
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
    /// 开始作业
    /// </summary>
    [CommandAttribute(ImageName = "Play", Label = "开始作业", ToolTip = "开始作业", GroupType = 10)] 
    public class StartJobCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            var vm = view.Current as TaskReportViewModel;
            // Requires an attached dispatch task in Issued status; any other status, or a
            // non-report item, disables the button.
            return base.CanExecute(view) && vm != null && vm.DispatchTask!=null && vm.DispatchTask.TaskStatus == DispatchTaskStatus.Issued;
        }

        public override void Execute(DetailLogicalView view)
        {
            #region 登录工程师
            // The login request names this command and the TaskReportViewModel entity; ModelName
            // is the entity's label in the common model.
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
            // A failed login ends the command before the report is touched.
            if (!login.IsPass) return;
            #endregion

            var vm = view.Current as TaskReportViewModel;
            // The whole login object is passed, so StartJob can read whatever it needs from the
            // logged-in session.
            vm.StartJob(login);
        }
    }
}
