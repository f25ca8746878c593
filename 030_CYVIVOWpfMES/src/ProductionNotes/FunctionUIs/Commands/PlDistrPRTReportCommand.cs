/*
 * Opens the PlDistrPRTReportForm for processes on its allowed list. CanExecute checks the
 * "配胶/PRT报工" permission of the main module. Execute checks the parameter type and that the
 * process's PrimaryName is one of five values. It then builds a PlDistrPRTReportViewModel, marks
 * it saved, and shows the form in place of the module's current workbench view.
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
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    public class PlDistrPRTReportCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {

            string moudlekey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainUIs.ViewModels.MainViewModel));
            if (!PermissionService.HasCommand(moudlekey, moudlekey, "配胶/PRT报工"))
                return false;
            return true;
        }

        public void Execute(object parameter)
        {
            // Any parameter that is not a BaseProcessViewModel, including null, throws here.
            if (!(parameter is BaseProcessViewModel uiModel)) throw new ValidationException("界面数据异常，请重新打开页面。".L10N());

            {
                // There are five values. 预干燥 and 包装, which manual report accepts, fail here, while
                // PRT后配胶 passes.
                var processName = new List<ProcessNameEnum>() { ProcessNameEnum.称胶, ProcessNameEnum.拉丝, ProcessNameEnum.打PU, ProcessNameEnum.打PRT, ProcessNameEnum.PRT后配胶 };
                // The check reads PrimaryName from ProductionNote.Process, but the error message
                // shows the ProcessName label.
                if (!processName.Contains(uiModel.SilkWOProdNote.ProductionNote.Process.PrimaryName))
                    throw new ValidationException("当前工序[{0}]不能使用配胶/PRT报工功能。".L10nFormat(uiModel.SilkWOProdNote.ProcessName));
            }

            var module = CommonModel.Modules.FindModule(typeof(MainUIs.ViewModels.MainViewModel));
            var viewModel = new PlDistrPRTReportViewModel(uiModel);
            // MarkSaved is called after construction and before the form is shown.
            viewModel.MarkSaved();

            var content = ClientRuntime.Workbench.GetViewContent(module?.Key);
            // The existing view under the module key is closed before ShowView opens the form with
            // that key.
            ClientRuntime.Workbench.Close(content.ViewId);
            ClientRuntime.Workbench.ShowView(module?.Key, v =>
            {
                v.Title = module.Label;
                var win = new PlDistrPRTReportForm();
                win.DataContext = viewModel;
                return win;
            });
        }
    }
}
