/*
 * Opens the production report form, in AutoWeigh or StdWeigh mode depending on the process.
 * Execute first asks SilkWorkOrderController.GetProduct for the note and refuses unless it is 生产中.
 * It then maps PrimaryName to a ProductReportType and passes that type to both
 * ProductReportViewModel and the form's InitChildren. Finally, it shows the form in place of the
 * main module's view. CanExecute checks the "生产报工" permission.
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
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    public class ProductReportCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {

            string moudlekey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainUIs.ViewModels.MainViewModel));
            if (!PermissionService.HasCommand(moudlekey, moudlekey, "生产报工"))
                return false;
            return true;
        }

        public void Execute(object parameter)
        {
            if (!(parameter is BaseProcessViewModel uiModel)) throw new ValidationException("界面数据异常，请重新打开页面。".L10N());

            // The note's state comes from the controller, not from uiModel. A null result skips
            // the state check and execution continues.
            var prodNote = AppRuntime.Service.Resolve<SilkWorkOrderController>().GetProduct(uiModel.SilkWOProdNote);
            // Because this check runs before the process switch, a 包装 note that is not 生产中 gets
            // the start-first message rather than the process message.
            if (prodNote != null && prodNote.State != ProdNoteState.生产中)
            {
                throw new ValidationException("请先开工再报工！".L10N());
            }

            // Every branch that does not throw assigns type, so it is always set when execution
            // reaches the view model.
            ProductReportType type;
            switch (uiModel.SilkWOProdNote.ProductionNote.Process.PrimaryName)
            {
                case ProcessNameEnum.格卡前转杯:
                case ProcessNameEnum.格卡:
                case ProcessNameEnum.格丝:
                case ProcessNameEnum.接头丝:
                case ProcessNameEnum.接头丝PSF:
                case ProcessNameEnum.SP4:
                    // Six processes report through AutoWeigh.
                    type = ProductReportType.AutoWeigh;
                    break;
                case ProcessNameEnum.预干燥:
                case ProcessNameEnum.预上油:
                case ProcessNameEnum.喷丝:
                case ProcessNameEnum.PRT后配胶:
                case ProcessNameEnum.后道合格判定:
                    // Five processes report through StdWeigh.
                    type = ProductReportType.StdWeigh;
                    break;
                default:
                    // Any other process, for example 拉丝 or 包装, is refused here.
                    throw new ValidationException("当前工序[{0}]不能使用生产报工功能。".L10nFormat(uiModel.SilkWOProdNote.ProcessName));
            }

            var module = CommonModel.Modules.FindModule(typeof(MainUIs.ViewModels.MainViewModel));
            var viewModel = new ProductReportViewModel(uiModel, type);
            viewModel.MarkSaved();

            var content = ClientRuntime.Workbench.GetViewContent(module?.Key);
            ClientRuntime.Workbench.Close(content.ViewId);
            ClientRuntime.Workbench.ShowView(module?.Key, v =>
            {
                v.Title = module.Label;
                var win = new ProductReportForm();
                // InitChildren receives both the type and the process before the DataContext is
                // set, so the form is configured before binding.
                win.InitChildren(type, uiModel.SilkWOProdNote.ProductionNote.Process.PrimaryName);
                win.DataContext = viewModel;
                return win;
            });
        }
    }
}
