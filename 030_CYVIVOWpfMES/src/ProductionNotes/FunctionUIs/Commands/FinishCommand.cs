/*
 * Finishes the selected production note after a permission check, process-specific checks and a
 * user confirmation. CanExecute enables the command only when the user holds the "完工" command on
 * the module that owns MainViewModel. Execute reads the BaseProcessViewModel passed as the command
 * parameter, adjusts or blocks the finish by process code, asks the user, then runs the
 * controller's finish call inside a wait dialog.
 */
using CYVIVO.Core.Processs;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Rbac;
using CYVIVO.Security;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using System;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    /// <summary>
    /// 完工命令
    /// </summary>
    public class FinishCommand : System.Windows.Input.ICommand
    {
        public event EventHandler CanExecuteChanged;        

        public bool CanExecute(object parameter)
        { 
            // The module key is passed as both of the first two arguments to HasCommand, and its
            // result decides CanExecute directly.
            string moduleKey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainViewModel));
            if (!PermissionService.HasCommand(moduleKey, moduleKey, "完工"))
                return false;
            return true;  
        }

        public void Execute(object parameter)
        {
            BaseProcessViewModel uiModel = parameter as BaseProcessViewModel;
            if (uiModel == null)
                throw new ValidationException("界面数据异常，请重新打开页面。".L10N());

            //- 提示“是否确认完工？”，如果“是”：

            string ts = "是否确认完工？";
            // For process code KDKBZ the inventory check only changes the prompt wording. One page
            // of at most 5 rows is requested, and only Item2 of the result is compared with zero,
            // so remaining stock warns the user but still allows finishing.
            if (uiModel.SilkWOProdNote.ProductionNote.Process.Code == "KDKBZ")
            {
                PagingInfo pageInfo = new PagingInfo(1, 5, true);
                //是否存在库存
                int count = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetRingKdkWeaveSilkInvs(uiModel.SilkWOProdNote.WorkOrderId, pageInfo).Item2;
                if (count > 0)
                {
                    ts = "仍有待上料的库存，是否确认完工？";
                }
            }
            // For process code FSZL a nonzero unproduced quantity throws before the user is asked
            // anything: "2.5" converts to 2.5 and blocks, while "0" passes.
            if (uiModel.SilkWOProdNote.ProductionNote.Process.Code == "FSZL")
            {
                //查询待产量，待产量不为0，无法完工
                Transaction transaction = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetTransaction();
                string unProduceQty = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetUnproducedQty(uiModel.SilkWOProdNote, transaction);
                if (Convert.ToDecimal(unProduceQty) > decimal.Zero)
                {
                    throw new ValidationException("待产量不为0，请确认！".L10N());
                }
            }
            if (!ApplicationServices.ClientRuntime.MessageService.AskQuestion(ts.L10N()))
                return;

            // The finish call runs only after a confirmed prompt; the wait dialog shows the
            // in-progress tip, then the success text.
            WaitDialogHelper.RunWaitDialog("完工成功".L10N(), new ActionParam
            {
                Tips = "执行完工中".L10N(),
                Action = () =>
                {
                    AppRuntime.Service.Resolve<SilkWorkOrderController>().FinishSilkProductionNote(uiModel.SilkWOProdNote.ProductionNoteId);
                }
            });
        }
    }
}
