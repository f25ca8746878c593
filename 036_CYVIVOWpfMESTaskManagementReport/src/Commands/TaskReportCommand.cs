/*
 * Reports work on a task report whose dispatch task is Executing. After a passed login, it first
 * lets the view model check the report's fail process records. It then submits the report under
 * the logged-in employee id.
 */
using System;
using CYVIVO;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.MetaModel;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    /// <summary>
    /// 报工
    /// </summary>
    [CommandAttribute(ImageName = "ArrowWithCircleDown", Label = "报工", ToolTip = "报工", GroupType = 10)]
    public class TaskReportCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            var vm = view.Current as TaskReportViewModel;
            // Reporting is offered only while the attached dispatch task is Executing.
            return base.CanExecute(view) && vm != null && vm.DispatchTask!=null && vm.DispatchTask.TaskStatus == DispatchTaskStatus.Executing;
        }

        public override void Execute(DetailLogicalView view)
        {
            #region 登录工程师
            // The login request names this command and the TaskReportViewModel entity, with
            // ModelName taken from its common model label.
            var logReq = new InitLoginModel
            {
                ParentType = "",
                CommandName = Label,
                FullName = typeof(TaskReportViewModel).FullName,
                ModelName = MetaModel.CommonModel.Entities.Find(typeof(TaskReportViewModel)).Label,
                ModelType = typeof(TaskReportViewModel).GetQualifiedName(),
                Platform = 1
            };
            var login = new LoginViewModel(logReq);
            // A failed login stops the command before either the check or the report runs.
            if (!login.IsPass) return;
            #endregion

            var vm = view.Current as TaskReportViewModel;
            //check报工是否有未修复的不良记录，如果有的话，回写
            vm.CheckFailProcessRecord();         
            // The report runs after the fail record check, so it sees whatever the check wrote
            // back; the employee id is null when the login has no LoginUser.
            vm.TaskReport(login.LoginUser?.EmployeeId);
        }
    }
}
