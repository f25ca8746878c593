/*
 * Opens a color-determination screen for the current process view model, in place of the main
 * module's workbench view. CanExecute asks the permission service whether the main module's key
 * carries the "颜色判定" command. Execute checks the parameter type and the process name, then builds
 * a ColorDeterminationViewModel from the caller's model. It then closes the module's current view
 * and shows a ColorDeterminationCtl bound to that model under the same key.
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
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    public class ColorDeterminationCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // The module key is looked up from the MainViewModel type and passed as both of
            // HasCommand's first two arguments.
            string moudlekey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainUIs.ViewModels.MainViewModel));
            if (!PermissionService.HasCommand(moudlekey, moudlekey, "颜色判定"))
                return false;
            return true;
        }

        public void Execute(object parameter)
        {
            // The pattern match binds uiModel; any other parameter, null included, throws before
            // anything is opened.
            if (!(parameter is BaseProcessViewModel uiModel)) throw new ValidationException("界面数据异常，请重新打开页面。".L10N());
            {
                // The check compares label strings against SilkWOProdNote.ProcessName, not the
                // PrimaryName enum used by the other commands; only the label of
                // ProcessNameEnum.喷丝 passes.
                var processName = new List<string>() { ProcessNameEnum.喷丝.ToLabel() };
                if (!processName.Contains(uiModel.SilkWOProdNote.ProcessName))
                    throw new ValidationException("当前工序[{0}]不能使用生产配方功能。".L10nFormat(uiModel.SilkWOProdNote.ProcessName));
            }

            var module = CommonModel.Modules.FindModule(typeof(MainUIs.ViewModels.MainViewModel));
            var viewModel = new ColorDeterminationViewModel(uiModel);
            // MarkSaved is called once, after construction and before the view is shown.
            viewModel.MarkSaved();

            var content = ClientRuntime.Workbench.GetViewContent(module?.Key);
            // The view under the module key is closed first, so the new screen takes that key's
            // place.
            ClientRuntime.Workbench.Close(content.ViewId);
            ClientRuntime.Workbench.ShowView(module?.Key, v =>
            {
                v.Title = module.Label;
                var win = new ColorDeterminationCtl();
                win.DataContext = viewModel;
                return win;
            });
        }
    }
}
