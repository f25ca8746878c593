/*
 * Code-behind for a recipe detail editor that lets the user pick a silo code for a detail, add or
 * edit details, or view the recipe, each through a modal workbench dialog. Every handler reads the
 * ProductBatchRecipeViewModel from DataContext and stops with a ValidationException if it is
 * absent. After a confirmed add or edit, the code saves through ProductBatchRecipeController,
 * reloads the view model's detail list, then posts that reloaded list to the SCADA controller.
 * Every dialog hooks the shared Dc_Loaded handler to enlarge its command buttons.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.ScadaDataCollects;
using CYVIVO.Logging;
using CYVIVO.MES.ProductBatchRecipes;
using CYVIVO.Services;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using CYVIVO.Wpf.Workbench;
using CYVIVO.MES.ProductionNotes.ProductBatchRecipes;
using ProductBatchRecipeViewModel = CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels.ProductBatchRecipeViewModel;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs
{
    /// <summary>
    /// ProductBatchRecipeForm.xaml 的交互逻辑
    /// </summary>
    public partial class ProductBatchRecipeForm : UserControl
    {
        public ProductBatchRecipeForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens a silo picker for the selected detail, preloaded with its current silo code when
        /// it has one; nothing happens when no item is selected or the item is not a
        /// ProductBatchRecipeDetail.
        /// </summary>
        private void btnProdBatchRecipeDtl_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ProductBatchRecipeViewModel;
            if (vm == null) throw new ValidationException("数据异常，请重新打开页面。".L10N());
            if (lbxProdBatchRecipeDtl.SelectedItem != null)
            {
                var recipeDtl = lbxProdBatchRecipeDtl.SelectedItem as ProductBatchRecipeDetail;
                if (recipeDtl != null)
                {
                    SelSiloCodeCtl ctl = new SelSiloCodeCtl();
                    if (recipeDtl.SiloCode != null)
                    {
                        ctl.Value = recipeDtl.SiloCode.Value;
                    }
                    // The dialog's command list is left untouched here, unlike the add and edit
                    // dialogs, so it shows the workbench's own commands.
                    var dr = ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), ctl, w =>
                    {
                        w.Width = 100;
                        w.Height = 300;
                        DialogContent dc = w as DialogContent;
                        if (dc != null)
                        {
                            dc.Loaded += Dc_Loaded;
                            dc.ShowInTaskbar = false;
                        }
                    });
                    if (dr == 0)
                    {
                        // The chosen value is written onto the selected list item itself, not a
                        // copy, and no controller call follows in this handler.
                        recipeDtl.SiloCode = ctl.Value;
                    }
                }

            }
        }
        /// <summary>
        /// A die head must be selected because the new detail's ProductBatchRecipeId is taken from
        /// vm.SelDieHead.Id.
        /// </summary>
        private void btnAddProdBatchRecipeDtl_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ProductBatchRecipeViewModel;
            if (vm == null) throw new ValidationException("数据异常，请重新打开页面。".L10N());
            if (vm.SelDieHead == null)
                throw new ValidationException("请选择一个模头，再添加。".L10N());

            AddProductBatchRecipeCtl ctl = new AddProductBatchRecipeCtl();
            // Defaults shown in the dialog: unit "%", in-use set to yes, first-show set to no; the
            // user may change them before saving.
            ProductBatchRecipeDetail detail = new ProductBatchRecipeDetail();
            detail.ProductBatchRecipeId = vm.SelDieHead.Id;
            detail.Unit = "%";
            detail.InUseCbx = YesNo.是;
            detail.IsFirstShow = YesNo.否;
            ctl.DataContext = detail;

            var dr = ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), ctl, w =>
            {
                w.Commands.Clear();
                w.Commands.Add("保存");
                w.Commands.Add("取消");
                w.Width = 800;
                w.Height = 400;
                DialogContent dc = w as DialogContent;
                if (dc != null)
                {
                    dc.Loaded += Dc_Loaded;
                    dc.ShowInTaskbar = false;
                }
            });
            // Only a result of 0 leads to saving; with the commands set above, 0 is the position
            // of the save command, which is added first.
            if (dr == 0)
            {
                // The detail is inserted only if the in-use box is still yes. Otherwise nothing is
                // saved, but the list is still reloaded and posted to SCADA below.
                if (detail.InUseCbx == YesNo.是)
                {
                    // An Id is generated only at this point, so a cancelled dialog or an unticked
                    // in-use box never consumes one.
                    detail.GenerateId();
                    // The boolean IsFirst is derived from the yes/no value bound in the dialog, so
                    // it is set before the insert and flag update read the detail.
                    detail.IsFirst= detail.IsFirstShow == YesNo.是;                    
                    AppRuntime.Service.Resolve<ProductBatchRecipeController>().InsertProductBatchRecipeDetail(detail);
                    AppRuntime.Service.Resolve<ProductBatchRecipeController>().UpdateProductBatchRecipeFlag(detail);
                }

                // The list is reloaded before posting so that SCADA receives the stored details,
                // including the one just inserted.
                vm.QueryProdBatchRecipeDtls();

                #region 传最新配方数据给 scada平台
                var tableName = "";
                try
                {
                    var dataCol = AppRuntime.Service.Resolve<ProductBatchRecipeScadaController>().GetScadaDataCollectByEquip(vm.SelDieHead.ChildEquipId);
                    tableName = dataCol?.ScadaTableName;
                    // tableName can be null when no collect record exists for the die head's child
                    // equipment; it is passed on as is.
                    AppRuntime.Service.Resolve<ProductBatchRecipeScadaController>().PostLastestProductBatchRecipes(tableName, vm.ProdBatchRecipeDtls.ToList());
                }
                catch(Exception ex)
                {
                    // Failures are logged and not rethrown, so a saved detail stays saved even
                    // when the SCADA post fails.
                    LogManager.Logger.Error("调用Scada接口传最新配方数据失败。" + ex.GetExceptionMessage(), ex);
                }
                #endregion

                AppRuntime.Logger.Info(AppRuntime.Identity.Name + "添加了配方数据");
            }
        }

        private void btnEditProdBatchRecipeDtl_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ProductBatchRecipeViewModel;
            if (vm == null) throw new ValidationException("数据异常，请重新打开页面。".L10N());
            if (lbxProdBatchRecipeDtl.SelectedItem != null)
            {
                var recipeDtl = lbxProdBatchRecipeDtl.SelectedItem as ProductBatchRecipeDetail;
                if (recipeDtl != null)
                {
                    AddProductBatchRecipeCtl ctl = new AddProductBatchRecipeCtl();
                    // The dialog edits a copy made by Clone, so cancelling leaves the selected
                    // item unchanged.
                    ProductBatchRecipeDetail detail = new ProductBatchRecipeDetail();
                    detail.Clone(recipeDtl);
                    // The in-use box is forced to yes for editing; the save path below does not
                    // check it.
                    detail.InUseCbx = YesNo.是;
                    detail.IsFirstShow = detail.IsFirst ? YesNo.是 : YesNo.否;
                    ctl.DataContext = detail;

                    var dr = ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), ctl, w =>
                    {
                        w.Commands.Clear();
                        w.Commands.Add("保存");
                        w.Commands.Add("取消");
                        w.Width = 800;
                        w.Height = 400;
                        DialogContent dc = w as DialogContent;
                        if (dc != null)
                        {
                            dc.Loaded += Dc_Loaded;
                            dc.ShowInTaskbar = false;
                        }
                    });
                    if (dr == 0)
                    {
                        // The Id is set from the selected item after the dialog closes, so the
                        // update targets that stored row whatever the copy holds.
                        detail.Id = recipeDtl.Id;
                        AppRuntime.Service.Resolve<ProductBatchRecipeController>().UpdateProductBatchRecipeDetail(detail);
                        AppRuntime.Service.Resolve<ProductBatchRecipeController>().UpdateProductBatchRecipeFlag(detail);
                        vm.QueryProdBatchRecipeDtls();

                        #region 传最新配方数据给 scada平台
                        var tableName = "";
                        try
                        {
                            // SelDieHead is not checked in this handler; if it is null, the
                            // exception occurs inside this try and is only logged.
                            var dataCol = AppRuntime.Service.Resolve<ProductBatchRecipeScadaController>().GetScadaDataCollectByEquip(vm.SelDieHead.ChildEquipId);
                            tableName =dataCol?.ScadaTableName;
                            AppRuntime.Service.Resolve<ProductBatchRecipeScadaController>().PostLastestProductBatchRecipes(tableName, vm.ProdBatchRecipeDtls.ToList());
                        }
                        catch (Exception ex)
                        {
                            LogManager.Logger.Error("调用Scada接口传最新配方数据失败。" + ex.GetExceptionMessage(), ex);
                        }
                        #endregion

                        AppRuntime.Logger.Info(AppRuntime.Identity.Name + "修改了配方数据");
                    }
                }

            }
        }

        /// <summary>
        /// Opens a read-only view built from the current view model; the dialog result is not used.
        /// </summary>
        private void btnViewProdBatchRecipeDtl_Click(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ProductBatchRecipeViewModel;
            if (vm == null) throw new ValidationException("数据异常，请重新打开页面。".L10N());
            if (vm.SelDieHead == null)
                throw new ValidationException("请选择一个模头，再查看。".L10N());

            ViewProductBatchRecipeCtl ctl = new ViewProductBatchRecipeCtl();
            ctl.DataContext = new ViewProductBatchRecipeViewModel(vm);
            var dr = ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString(), ctl, w =>
            {
                w.Commands.Clear();
                // Only a cancel command is offered, since this dialog saves nothing.
                w.Commands.Add("取消");
                w.Width = 1200;
                w.Height = 800;
                DialogContent dc = w as DialogContent;
                if (dc != null)
                {
                    dc.Loaded += Dc_Loaded;
                    dc.ShowInTaskbar = false;
                }
            });
        }

        /// <summary>
        /// Static and shared by all four dialogs; on load it finds the dialog's XPFItemsControl and
        /// sets each SimpleButton among its items to 120 by 50, skipping items of any other type.
        /// </summary>
        private static void Dc_Loaded(object sender, RoutedEventArgs e)
        {
            DialogContent dc = sender as DialogContent;
            var buttons = dc.GetLogicalChild<DevExpress.Xpf.Core.XPFItemsControl>();
            foreach (var item in buttons.Items)
            {
                var btn = item as DevExpress.Xpf.Core.SimpleButton;
                if (btn != null)
                {
                    btn.Height = 50;
                    btn.Width = 120;
                }
            }
        }
    }
}
