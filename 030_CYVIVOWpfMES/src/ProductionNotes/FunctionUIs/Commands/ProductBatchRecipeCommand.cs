/*
 * Opens the production-recipe form, following the same pattern as the craft command. CanExecute
 * checks the "生产配方" permission. Execute accepts seven process values and requires a group with
 * Code "G001" or Name "配方查看组". It then wraps the caller's model in a ProductBatchRecipeViewModel,
 * marks it saved, and replaces the main module's view with a ProductBatchRecipeForm. The class
 * also holds a private static Dc_Loaded handler that resizes the SimpleButtons inside a
 * DialogContent's items control. The alias for ProductBatchRecipeViewModel selects the Wpf view
 * model type, because another namespace with that name is also imported.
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
using CYVIVO.Wpf.Workbench;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CYVIVO.MES.ProductionNotes.ProductBatchRecipes;
using ProductBatchRecipeViewModel = CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels.ProductBatchRecipeViewModel;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    public class ProductBatchRecipeCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {

            string moudlekey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainUIs.ViewModels.MainViewModel));
            if (!PermissionService.HasCommand(moudlekey, moudlekey, "生产配方"))
                return false;
            return true;
        }

        public void Execute(object parameter)
        {
            if (!(parameter is BaseProcessViewModel uiModel)) throw new ValidationException("界面数据异常，请重新打开页面。".L10N());

           
            {
                // There are seven accepted values. 喷丝 passes, while 拉丝 throws here even though the
                // craft command accepts it.
                var processName = new List<ProcessNameEnum>() { ProcessNameEnum.喷丝 ,ProcessNameEnum.称胶, ProcessNameEnum.PRT后配胶, ProcessNameEnum.打PU ,ProcessNameEnum.格卡,ProcessNameEnum.格卡前转杯,ProcessNameEnum.SP4};
                if (!processName.Contains(uiModel.SilkWOProdNote.ProductionNote.Process.PrimaryName))
                    throw new ValidationException("当前工序[{0}]不能使用生产配方功能。".L10nFormat(uiModel.SilkWOProdNote.ProcessName));
            }
            {
                // The current user's groups are fetched fresh on each call, using
                // AppRuntime.Identity.UserId.
                var userGroups = AppRuntime.Service.Resolve<UserController>().GetUserGroupListByUserId(AppRuntime.Identity.UserId);
                // The code and name tests are alternatives, so the call throws only when neither
                // matches. A user with no groups is refused.
                if (!userGroups.Select(p => p.Code).Contains("G001") && !userGroups.Select(p => p.Name).Contains("配方查看组"))
                    throw new ValidationException("当前用户所在用户组没有权限查看配方数据！。".L10N());
            }

            var module = CommonModel.Modules.FindModule(typeof(MainUIs.ViewModels.MainViewModel));
            var viewModel = new ProductBatchRecipeViewModel(uiModel);
            // MarkSaved runs only after both checks pass and before the form is built.
            viewModel.MarkSaved();

            var content = ClientRuntime.Workbench.GetViewContent(module?.Key);
            // The view under the module key is closed, and the recipe form then takes that key.
            ClientRuntime.Workbench.Close(content.ViewId);
            ClientRuntime.Workbench.ShowView(module?.Key, v =>
            {
                v.Title = module.Label;
                var win = new ProductBatchRecipeForm();
                win.DataContext = viewModel;
                return win;
            });
        }

        /// <summary>
        /// This handler expects its sender to be a DialogContent, which it reads through an "as"
        /// cast.
        /// </summary>
        private static void Dc_Loaded(object sender, RoutedEventArgs e)
        {

            #region 设置按钮显示大小

            var dc = sender as DialogContent;
            // The XPFItemsControl is located among the dialog's logical children, and its Items
            // are scanned.
            var itemsControl = dc.GetLogicalChild<XPFItemsControl>();

            foreach (var item in itemsControl.Items)
            {
                // Items that are not SimpleButtons give null here and are left as they are.
                var btn = item as DevExpress.Xpf.Core.SimpleButton;
                if (btn != null)
                {
                    // Each button gets a fixed size of 50 high by 120 wide.
                    btn.Height = 50;
                    btn.Width = 120;
                }
            }

            #endregion 设置按钮显示大小
        }
    }
}
