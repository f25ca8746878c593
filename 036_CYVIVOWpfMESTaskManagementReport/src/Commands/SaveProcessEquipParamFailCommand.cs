/*
 * Turns the fail quantities on a process equipment parameter into a fail process bill. Saving
 * requires a non-empty list and a selected parent. Execute resolves the parent's work order and
 * the dispatch task for its process, and proceeds only when that task is Running, Paused or
 * NotStarted. It then creates the bill, empties the parent's fail list and confirms with a
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Wpf.Command;
using CYVIVO.MES.ProcessEquipParams;
using CYVIVO;
using CYVIVO.Wpf;
using CYVIVO.View.Workbench;
using CYVIVO.MES.WorkOrders;
using System.Windows.Controls;
using CYVIVO.MES.FailProcess;
using CYVIVO.Services;
using CYVIVO.MES.TaskManagement.Dispatchs;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports.Commands
{
    [Command(Label = "保存", ImageName = "SaveEntity", GroupType = CommandGroupType.Operation)]
    public class SaveProcessEquipParamFailCommand : ListSaveCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            var parent = (view.Parent?.Current) as ProcessEquipParamViewModel;
            var data = view.Data;
            // An empty or missing data list disables the save before the parent is considered.
            if (data == null || data.Count == 0)
            {
                return false;
            }


            return view.CanAddItem() && parent != null;
        }

        public override void Execute(ListLogicalView view)
        {
            var parent = (view.Parent?.Current) as ProcessEquipParamViewModel;
            // The work order is fetched by the number stored on the parent parameter row.
            var workorder = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrder(parent.WorkOrderNo);
            // Takes the first dispatch task of that work order whose ProcessId matches the
            // parent's; other processes' tasks are ignored.
            var dispatch = AppRuntime.Service.Resolve<DispatchController>().GetDispatchTasks(workorder.Id).FirstOrDefault(s => s.ProcessId == parent.ProcessId);
            // Any other status, or no matching task, skips the whole block without any message.
            if(dispatch!=null &&( dispatch.TaskStatus==DispatchTaskStatus.Running||dispatch.TaskStatus==DispatchTaskStatus.Paused|| dispatch.TaskStatus == DispatchTaskStatus.NotStarted))
            {
                // Rows with null or non-positive PoorQty are excluded before summing; quantities
                // 4, 0 and 1 total 5.
                var poorQty = parent.FailList.Where(s => s.PoorQty>0).Sum(p => p.PoorQty.Value);
                // The bill receives the work order, the total, the process and a one-item list
                // holding the parent.
                AppRuntime.Service.Resolve<FailProcessBillController>().CreateFailProcessBill(workorder, poorQty, parent.ProcessId, new List<ProcessEquipParamViewModel>() { parent });
                // The list is cleared only after the bill call returns, so a throwing call leaves
                // the entered rows in place.
                parent.FailList.Clear();
                ClientRuntime.MessageService.ShowMessage("保存完成。".L10N(),"操作提示".L10N());
            }
        }       
    }
}
