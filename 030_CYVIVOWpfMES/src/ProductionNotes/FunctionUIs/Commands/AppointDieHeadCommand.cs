/*
 * Lets a user with the die-head permission pick a die head for the selected spinneret plate in a
 * modal dialog, and saves that choice. Execute first checks that the selected plate still loads
 * from storage, then shows the dialog bound to a new AppointDieHeadViewModel. The dialog's Closing
 * handler does the work: on result -1 it asks before discarding, and on result 0 it calls the
 * work-order controller and reloads the plate list. Dc_Loaded resizes the dialog's buttons once it
 * is shown.
 */
using DevExpress.Xpf.Core;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.UserCtls;
using CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using CYVIVO.Wpf.Workbench;
using System;
using System.Windows;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    /// <summary>
    /// 指定模头
    /// </summary>
    public class AppointDieHeadCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// 检查是否有权限执行该命令。
        /// </summary>
        public bool CanExecute(object parameter)
        {
            var moduleKey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainViewModel));
            if (!PermissionService.HasCommand(moduleKey, moduleKey, "指定模头"))
                return false;
            return true;
        }

        /// <summary>
        /// 执行
        /// </summary>
        public void Execute(object parameter)
        {
            var uiModel = parameter as BaseProcessViewModel;
            // Throws before any dialog is built when no plate is selected or the plate's record
            // cannot be loaded, so the Closing handler can rely on SelProductSpinPlate.
            ValidationProductSpinPlate(uiModel);
            var module = CommonModel.Modules.FindModule(typeof(MainViewModel));
            var vm = new AppointDieHeadViewModel(uiModel);
            vm.MarkSaved();
            var ctl = new AppointDieHeadCtl();
            ctl.DataContext = vm;
            // A new GUID in 32-digit N format gives each dialog its own id.
            ClientRuntime.Workbench.ShowDialog(Guid.NewGuid().ToString("N"), ctl, v =>
            {
                v.Title = "指定模头".L10N();
                v.Width = 800;
                v.Height = 400;
                if (v is DialogContent dc)
                {
                    dc.Loaded += Dc_Loaded;
                    dc.ShowInTaskbar = false;
                }
                v.Closing += (o, e) =>
                {
                    // The result chooses the path. For -1 the close is cancelled unless the user
                    // agrees to leave without submitting. For 0 the die head is saved, but without
                    // a selection the dialog stays open. Any other result closes without saving.
                    if (v.Result == -1 && !ClientRuntime.MessageService.AskQuestion("数据未提交，是否退出？".L10N()))
                        e.Cancel = true;
                    else if (v.Result == 0)
                    {
                        if(vm.SelDieHead==null)
                        {
                            ClientRuntime.MessageService.ShowError("请选择模头！".L10N());
                            e.Cancel = true;
                            return;
                        }
                        var service = AppRuntime.Service.Resolve<SilkWorkOrderController>();
                        // Sends the plate id, the die head's id, code, name and TreePId, and the
                        // production note id. The plates are reloaded only after this call returns
                        // without throwing.
                        service.AppointDieHead(uiModel.SelProductSpinPlate.Id, vm.SelDieHead.Id, vm.SelDieHead.Code, vm.SelDieHead.Name, vm.SelDieHead.TreePId, uiModel.SilkWOProdNote.ProductionNoteId);
                        uiModel.InitProductSpinPlates();
                    }
                };
            });

        }
        private void Dc_Loaded(object sender, RoutedEventArgs e)
        {
            var dialogContent = sender as DialogContent;
            // Finds the dialog's XPFItemsControl and sets each SimpleButton in it to 120 wide and
            // 50 high. Items of any other type are left unchanged.
            var btns = dialogContent.GetLogicalChild<XPFItemsControl>();
            foreach (var item in btns.Items)
            {
                if (item is SimpleButton btn)
                {
                    btn.Height = 50;
                    btn.Width = 120;
                }
            }

        }
        private void ValidationProductSpinPlate(BaseProcessViewModel uiModel)
        {
            if (uiModel == null || uiModel.SelProductSpinPlate == null)
                throw new Domain.Validation.ValidationException("请选择需要指定模头的喷丝板信息。".L10N());

            var productSpinPlate = uiModel.SelProductSpinPlate.Id.GetById<ProductSpinPlate>(new EagerLoadOptions().LoadWithViewProperty());
            if (productSpinPlate == null) throw new Domain.Validation.ValidationException("喷丝板数据异常,[ID:{0}]没数据不存在。".L10nFormat(uiModel.SelProductSpinPlate.Id));

        }
    }
}
