/*
 * Opens the work-report information form in place of the main production-notes view, for users who
 * hold the report-info permission. Execute wraps the process view model passed as the parameter in
 * a new ReportInfoViewModel. It then closes the workbench view under the main module's key and
 * reopens that key with ReportInfoForm bound to it, following the same pattern as the andon and
 * start-up confirmation commands.
 */
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.ESop.ProdNoteFiles;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MetaModel;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using CYVIVO.Wpf.Workbench;
using System;
using System.Data.Common;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    /// <summary>
    /// 报工信息
    /// </summary>
    public class ReportInfoCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // The main module's key is used for both module arguments of HasCommand; without the
            // permission the command is disabled.
            var moduleKey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainViewModel));
            if (!PermissionService.HasCommand(moduleKey, moduleKey, "报工信息")) return false;
            return true;
        }

        public void Execute(object parameter)
        {


            var uiModel = parameter as BaseProcessViewModel;
            if (uiModel == null) throw new Domain.Validation.ValidationException("界面数据异常，请重新打开页面。".L10N());
            var module = CommonModel.Modules.FindModule(typeof(MainViewModel));
            var vm = new ReportInfoViewModel(uiModel);
            vm.MarkSaved();
            var vc = ClientRuntime.Workbench.GetViewContent(module?.Key);
            ClientRuntime.Workbench.Close(vc.ViewId);
            var view = ClientRuntime.Workbench.ShowView(module?.Key, v =>
            {
                v.Title = module.Label;
                var ui = new ReportInfoForm();
                ui.DataContext = vm;
                return ui;
            });
        }
    }
}
