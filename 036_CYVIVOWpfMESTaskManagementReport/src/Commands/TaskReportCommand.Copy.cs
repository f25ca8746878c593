/*
 * Provides the report command on the task report detail view. It is enabled only while the
 * dispatch task is in process, and when run it asks for a login before submitting the report under
 * the logged-in employee.
 */
namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    using CYVIVO;
    using CYVIVO.MES.TaskManagement.Dispatchs;
    using CYVIVO.MetaModel;
    using CYVIVO.Wpf;
    using CYVIVO.Wpf.Command;
    using CYVIVO.Wpf.MES.TaskManagement.Reports;
    using CYVIVO.Wpf.MES.WIP;
    using System.Runtime.CompilerServices;

    [Command(ImageName="ArrowWithCircleDown", Label="报工", ToolTip="报工", GroupType=GroupType.Normal)]
    public class TaskReportCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            TaskReportViewModel current = view.Current as TaskReportViewModel;
            return (base.CanExecute(view) && (((current != null) && (current.DispatchTask != null)) && (current.DispatchTask.TaskStatus == DispatchTaskStatus.InProcess)));
        }

        public override void Execute(DetailLogicalView view)
        {
            // The login request carries this command's label plus the TaskReportViewModel's full
            // name, qualified type name and entity label from the metamodel.
            InitLoginModel loginModel = new InitLoginModel {
                ParentType = "",
                CommandName = base.Label,
                FullName = typeof(TaskReportViewModel).FullName,
                ModelName = CommonModel.Entities.Find(typeof(TaskReportViewModel)).Label,
                ModelType = typeof(TaskReportViewModel).GetQualifiedName(),
                Platform = 1
            };
            LoginViewModel loginViewModel = new LoginViewModel(loginModel);
            if (loginViewModel.IsPass)
            {
                TaskReportViewModel vm = view.Current as TaskReportViewModel;
                // If the login passes without a user, the employee id is null and TaskReport still
                // runs with it.
                var loginUserEmployeeId = loginViewModel.LoginUser?.EmployeeId;
                vm.TaskReport(loginUserEmployeeId);
            }
        }
    }
}
