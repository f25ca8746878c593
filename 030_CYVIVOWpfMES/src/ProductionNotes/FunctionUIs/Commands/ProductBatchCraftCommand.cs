/*
 * Opens the production-craft form behind three checks in sequence. CanExecute checks the "生产工艺"
 * permission. Execute then tests the process list and the current user's groups. The group test
 * fetches the user's groups through UserController and accepts a group whose Code is "G002" or
 * whose Name is "工艺查看组". When all checks pass, it wraps the view model in a
 * ProductBatchCraftViewModel and replaces the main module's view with a ProductBatchCraftForm
 * bound to it.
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
    public class ProductBatchCraftCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {

            string moudlekey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainUIs.ViewModels.MainViewModel));
            if (!PermissionService.HasCommand(moudlekey, moudlekey, "生产工艺"))
                return false;
            return true;
        }

        public void Execute(object parameter)
        {
            if (!(parameter is BaseProcessViewModel uiModel)) throw new ValidationException("界面数据异常，请重新打开页面。".L10N());

         
            {
                // There are ten accepted values. 拉丝 passes here, while 称胶 and 包装 throw.
                var processName = new List<ProcessNameEnum>() { ProcessNameEnum.喷丝, ProcessNameEnum.格卡前转杯, ProcessNameEnum.格卡, ProcessNameEnum.格丝, ProcessNameEnum.接头丝, ProcessNameEnum.接头丝PSF, ProcessNameEnum.拉丝, ProcessNameEnum.预上油, ProcessNameEnum.POY, ProcessNameEnum.SP4 };
                if (!processName.Contains(uiModel.SilkWOProdNote.ProductionNote.Process.PrimaryName))
                    throw new ValidationException("当前工序[{0}]不能使用生产工艺功能。".L10nFormat(uiModel.SilkWOProdNote.ProcessName));
            }
            {
                // Groups are fetched on every Execute for AppRuntime.Identity.UserId; nothing is
                // cached between calls.
                var userGroups = AppRuntime.Service.Resolve<UserController>().GetUserGroupListByUserId(AppRuntime.Identity.UserId);
                // Either match is enough. A group with Code "G002" and any name passes, and so
                // does one named "工艺查看组" with any code. An empty group list fails.
                if (!userGroups.Select(p => p.Code).Contains("G002") && !userGroups.Select(p => p.Name).Contains("工艺查看组"))
                    throw new ValidationException("当前用户所在用户组没有权限查看工艺数据！。".L10N());
            }
            var module = CommonModel.Modules.FindModule(typeof(MainUIs.ViewModels.MainViewModel));
            var viewModel = new ProductBatchCraftViewModel(uiModel);
            // MarkSaved is called after the checks, so a rejected call creates no view model.
            viewModel.MarkSaved();

            var content = ClientRuntime.Workbench.GetViewContent(module?.Key);
            // The module's current view is closed so the craft form can be shown under the same
            // key.
            ClientRuntime.Workbench.Close(content.ViewId);
            ClientRuntime.Workbench.ShowView(module?.Key, v =>
            {
                v.Title = module.Label;
                var win = new ProductBatchCraftForm();
                win.DataContext = viewModel;
                return win;
            });
        }
    }
}
