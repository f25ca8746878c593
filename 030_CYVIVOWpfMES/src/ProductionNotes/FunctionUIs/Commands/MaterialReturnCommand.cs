/*
 * Opens the material-return form for the current process view model. Unlike the report and recipe
 * commands, Execute applies no process-name or state check. Any BaseProcessViewModel is wrapped in
 * a MaterialReturnViewModel and marked saved. A MaterialReturnForm bound to that model then
 * replaces the main module's workbench view under the module key. CanExecute depends only on the
 * "生产退料" permission.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using CYVIVO.Core.Lib;
using CYVIVO.Core.Processs.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Fixtures;
using CYVIVO.Fixtures.FixtureDemands;
using CYVIVO.MetaModel;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.ProductionNotes.Enum;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MES.SilkWorkOrders.Enum;
using CYVIVO.Rbac;
using CYVIVO.Rbac.Users;
using CYVIVO.Resources;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    public class MaterialReturnCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {

            string moudlekey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainUIs.ViewModels.MainViewModel));
            if (!PermissionService.HasCommand(moudlekey, moudlekey, "生产退料"))
                return false;
            return true;
        }

        public void Execute(object parameter)
        {
            // The type check is the only guard; a null or foreign parameter throws.
            if (!(parameter is BaseProcessViewModel uiModel)) throw new ValidationException("界面数据异常，请重新打开页面。".L10N());
            var module = CommonModel.Modules.FindModule(typeof(MainUIs.ViewModels.MainViewModel));
            var viewModel = new MaterialReturnViewModel(uiModel);
            // MarkSaved runs right after construction, before the form is created.
            viewModel.MarkSaved();

            var content = ClientRuntime.Workbench.GetViewContent(module?.Key);
            // Closing the view under the module key first lets the form take that key.
            ClientRuntime.Workbench.Close(content.ViewId);
            ClientRuntime.Workbench.ShowView(module?.Key, v =>
            {
                v.Title = module.Label;
                var win = new MaterialReturnForm();
                win.DataContext = viewModel;
                return win;
            });
        }
    }
}
