/*
 * Starts the selected production note after an optional warning and a user confirmation.
 * CanExecute requires the "开工" permission on the module owning MainViewModel. Execute reads the
 * BaseProcessViewModel parameter, asks the controller to validate, and then runs the start call
 * inside a wait dialog.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Rbac;
using CYVIVO.Security;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using System;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    /// <summary>
    /// 开工命令
    /// </summary>
    public class StartCommand : System.Windows.Input.ICommand
    {
        public event EventHandler CanExecuteChanged;        

        public bool CanExecute(object parameter)
        { 
            string moduleKey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainViewModel)); 
            if (!PermissionService.HasCommand(moduleKey, moduleKey, "开工"))
                return false;
            return true;  
        }

        public void Execute(object parameter)
        {
            BaseProcessViewModel uiModel = parameter as BaseProcessViewModel;
            if (uiModel == null)
                throw new ValidationException("界面数据异常，请重新打开页面。".L10N());

            //- 提示“是否确认开工？”，如果“是”：
            //- 提示“开工成功”；
            string tips = "是否确认开工？";
            // A true result from the pre-start validation does not block the start. It only
            // changes the question to warn that the die heads are not all assigned.
            var validate = AppRuntime.Service.Resolve<SilkWorkOrderController>().ValidateBeforeStartProductionNote(uiModel.SilkWOProdNote.ProductionNoteId);
            if (validate)
                tips = "模头未全部指定，是否确认开工？";

            if (!ApplicationServices.ClientRuntime.MessageService.AskQuestion(tips.L10N()))
                return;

            // The start call passes both the production note id and its work order id. It runs
            // only after the user confirms.
            WaitDialogHelper.RunWaitDialog("开工成功".L10N(), new ActionParam
            {
                Tips = "执行开工中".L10N(),
                Action = () =>
                {
                    AppRuntime.Service.Resolve<SilkWorkOrderController>().StartSilkProductionNote(uiModel.SilkWOProdNote.ProductionNoteId, uiModel.SilkWOProdNote.WorkOrderId);
                }
            });
        }
    }
}
