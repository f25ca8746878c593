/*
 * Saves the fail quantities entered for a process equipment parameter as a fail process bill. It
 * finds the parameter's work order and the dispatch task for its process. A bill is created only
 * when that task is Create, Issued or Finished. The parent's fail list is then cleared and a
 * completion message is shown.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.ListView;
using CYVIVO.View.Framework;
using CYVIVO.Wpf.View.Framework;
using CYVIVO.Wpf.Command;
using System.Threading.Tasks;
using CYVIVO.Domain;
using CYVIVO.MES.TaskManagement.Dispatchs;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO.MES.FailProcess;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    [CommandAttribute(Label = "保存", ImageName = "SaveEntity", GroupType = 10)]
    public class SaveProcessEquipParamFailCommand : ListSaveCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            var parent = view.Parent?.Current as ProcessEquipParamViewModel;
             var tempData = view.Data;
            // An empty or null list disables saving, so a bill is never requested for nothing.
            if (tempData == null || tempData.Count == 0) return false;
            return view.CanAddItem() && parent != null;
        }

        public override void Execute(ListLogicalView view)
        {
            var parent = view.Parent?.Current as ProcessEquipParamViewModel;
            var controller = AppRuntime.Service.Resolve<WorkOrderController>();
            // The work order is looked up by the parent's WorkOrderNo, and its Id is used to find
            // the dispatch tasks.
            var wo = controller.GetWorkOrder(parent.WorkOrderNo);
            // Only the first dispatch task whose ProcessId matches the parent's process is
            // considered.
            var dispatchTask = AppRuntime.Service.Resolve<DispatchController>().GetDispatchTasks(wo.Id).FirstOrDefault(s => s.ProcessId == parent.ProcessId);
            // With no matching task, or any status other than Create, Issued or Finished, the
            // method returns silently: nothing is saved, cleared or shown.
            if (dispatchTask == null || (dispatchTask.TaskStatus != DispatchTaskStatus.Create && dispatchTask.TaskStatus != DispatchTaskStatus.Issued && dispatchTask.TaskStatus != DispatchTaskStatus.Finished)) return;
            // Only rows with a positive PoorQty are summed; for example quantities 2, null, 0 and
            // 3 give 5.
            var poorQty = parent.FailList.Where(s => s.PoorQty > 0).Sum(p => p.PoorQty.Value);
            //生成不良记录
            AppRuntime.Service.Resolve<FailProcessBillController>().CreateFailProcessBill(wo, poorQty, parent.ProcessId, new List<ProcessEquipParamViewModel> {parent});
            //清空不良列表
            parent.FailList.Clear();
            //显示保存成功！
            ClientRuntime.MessageService.ShowMessage("保存完成。".L10N(), "操作提示".L10N());
        }

    }
}
