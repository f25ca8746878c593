/*
 * Opens the andon management form in place of the main production-notes view, for users who hold
 * the andon permission on that module. Execute takes the process view model passed as the command
 * parameter and wraps it in a new andon view model. It then closes the workbench view registered
 * under the main module's key and reopens that same key with the andon form bound to the new view
 * model.
 */
using CYVIVO.MetaModel;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using System;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    /// <summary>
    /// 安灯管理
    /// </summary>
    public class AndonNewManageCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// 检查是否有权限执行该命令。
        /// </summary>
        public bool CanExecute(object parameter)
        {
            // The main module's key is resolved from MainViewModel and used as both module
            // arguments of HasCommand, together with this command's permission name. A false
            // result disables the command.
            var moduleKey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainViewModel));
            if (!PermissionService.HasCommand(moduleKey, moduleKey, "安灯管理"))
                return false;
            return true;
        }

        /// <summary>
        /// 执行
        /// </summary>
        public void Execute(object parameter)
        {
            var uiModel = parameter as BaseProcessViewModel;
            if (uiModel == null) throw new Domain.Validation.ValidationException("界面数据异常，请重新打开页面。".L10N());
            var module = CommonModel.Modules.FindModule(typeof(MainViewModel));
            var vm = new AndonNewManageViewModel(uiModel);
            vm.MarkSaved();
            var vc = ClientRuntime.Workbench.GetViewContent(module?.Key);
            ClientRuntime.Workbench.Close(vc.ViewId);
            var view = ClientRuntime.Workbench.ShowView(module?.Key, v =>
            {
                v.Title = module.Label;
                var ui = new AndonNewManageForm();
                ui.DataContext = vm;
                return ui;
            });


        }
    }
}
