/*
 * A start-job command for PrintViewModel that is enabled only when the dispatch task's status is
 * 已领取. Execute builds an InitLoginModel that names this command and the view model's type and
 * label. It then runs a login, and only if the login passes does it call StartJob with the login.
 */
using System.Threading.Tasks;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Util;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.MES.WIP;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Prints.Commands
{
  [Command(ImageName = "Play", Label = "开始作业", ToolTip = "开始作业", GroupType = CommandGroupType.OperateTask)]
  public class StartJobCommand : DetailViewCommand
  {
    public override bool CanExecute(DetailLogicalView view)
    {
      var printVM = view.Current as PrintViewModel;
      // A missing view model or dispatch task disables the command rather than throwing.
      return base.CanExecute(view) && printVM != null && printVM.DispatchTask != null && printVM.DispatchTask.TaskStatus == DispatchTaskStatus.已领取;
     
    }

    public override void Execute(DetailLogicalView view)
    {
      // ParentType is left empty and Platform is set to 1, matching the other print commands.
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
      // A failed login ends the command with no change to the task.
      if (!login.IsPass)
        return;

      PrintViewModel printViewModel = view.Current as PrintViewModel;

      // The login object itself goes to StartJob.
      printViewModel.StartJob(login);
    }
  }
}
