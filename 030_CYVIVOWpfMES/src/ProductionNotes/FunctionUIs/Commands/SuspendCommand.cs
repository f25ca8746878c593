/*
 * Suspends the selected production note. CanExecute requires the "暂停" permission on the module
 * owning MainViewModel. Execute checks that the parameter is a BaseProcessViewModel, asks a single
 * fixed confirmation, and then runs the controller's suspend call inside a wait dialog.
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
    /// 暂停命令
    /// </summary>
    public class SuspendCommand : System.Windows.Input.ICommand
    {
        public event EventHandler CanExecuteChanged;        

        public bool CanExecute(object parameter)
        { 
            string moduleKey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainViewModel));
            if (!PermissionService.HasCommand(moduleKey, moduleKey, "暂停"))
                return false;
            return true;  
        }

        public void Execute(object parameter)
        {
            BaseProcessViewModel uiModel = parameter as BaseProcessViewModel;
            if (uiModel == null)
                throw new ValidationException("界面数据异常，请重新打开页面。".L10N());

            //- 提示“是否确认暂停？”，如果“是”：
            //- 提示“暂停成功”；

            if (!ApplicationServices.ClientRuntime.MessageService.AskQuestion("是否确认暂停？".L10N()))
                return;

            // Declining the question returns before this point, so the suspend call runs only
            // after the user confirms.
            WaitDialogHelper.RunWaitDialog("暂停成功".L10N(), new ActionParam
            {
                Tips = "执行暂停中".L10N(),
                Action = () =>
                {
                    AppRuntime.Service.Resolve<SilkWorkOrderController>().SuspendSilkProductionNote(uiModel.SilkWOProdNote.ProductionNoteId);
                }
            });
        }
    }
}
