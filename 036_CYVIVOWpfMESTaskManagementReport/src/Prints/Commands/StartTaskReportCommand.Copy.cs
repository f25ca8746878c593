/*
 * A task start command for PrintViewModel that is enabled only while the dispatch task's status is
 * 已下发. Execute requires a passed login, built from an InitLoginModel describing this command and
 * the view model. It then calls StartWork, and the login object is not passed on.
 */
using System.Threading.Tasks;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.MES.WIP;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Prints.Commands
{
    [Command(ImageName = "Play", Label = "任务开工", ToolTip = "任务开工", GroupType = CommandGroupType.OperateTask)]
    public class StartTaskReportCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            var printVM = view.Current as PrintViewModel;
            // A null view model or dispatch task disables the command rather than throwing.
            return base.CanExecute(view) && printVM != null && printVM.DispatchTask != null && printVM.DispatchTask.TaskStatus == DispatchTaskStatus.已下发;

        }

        public override void Execute(DetailLogicalView view)
        {
            InitLoginModel init = new InitLoginModel()
            {
                ParentType = "",
                CommandName = this.Label,
                FullName = typeof(PrintViewModel).FullName,
                ModelName = CommonModel.Entities.Find(typeof(PrintViewModel)).Label,
                ModelType = typeof(PrintViewModel).GetQualifiedName(),
                Platform = 1
            };

            LoginViewModel login = new WIP.LoginViewModel(init);
            // A failed login returns without starting the task.
            if (!login.IsPass)
                return;

            PrintViewModel printViewModel = view.Current as PrintViewModel;

            // StartWork takes no arguments, so the login here serves only as a gate.
            printViewModel.StartWork();
        }
    }
}
