/*
 * Raises a first-article inspection request for the production note shown in the process view,
 * gated by the first-article permission. After the user confirms, Execute rejects sample orders on
 * three winding processes. It then shows a modal wait dialog while a thread-pool worker loads the
 * work order, builds a FirstInspBillEvent and passes it to the ICreateFirstInspBill service. The
 * worker stores any exception in a captured local and closes the dialog through its dispatcher.
 * Once ShowDialog returns, the UI thread either alerts that exception or reports success.
 */
using CYVIVO.Domain;
using CYVIVO.EventMessages.Inspection;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.Resources.Employees;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.Wpf.Controls.WaitProgress;
using CYVIVO.Wpf.MES.ProductionNotes.MainUIs.ViewModels;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    /// <summary>
    /// 首件报检
    /// </summary>
    public class GenerateFirstInspBillCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// 检查是否有权限执行该命令。
        /// </summary>
        public bool CanExecute(object parameter)
        {
            var moduleKey = AppRuntime.Service.Resolve<IFindModule>().FindModuleKey(typeof(MainViewModel));
            if (!PermissionService.HasCommand(moduleKey, moduleKey, "首件报检")) return false;
            return true;
        }

        /// <summary>
        /// 执行
        /// </summary>
        public void Execute(object parameter)
        {
            // This local is shared with the worker. It is written only on the worker thread,
            // before the worker queues the dialog close, and read only after ShowDialog returns.
            Exception exc = null;
            var uiModel = parameter as BaseProcessViewModel;
            if (uiModel == null) throw new Domain.Validation.ValidationException("界面数据异常，请重新打开页面。".L10N());

            if (!ClientRuntime.MessageService.AskQuestion("是否确认执行首检报检？".L10N()))
            {
                return;
            }

            // Sample orders on any of the three listed winding processes are refused before the
            // wait dialog opens. A non-sample order, or any other process, goes on.
            if ((uiModel.SilkWOProdNote.ProductionNote.Process.PrimaryName == CYVIVO.Core.Processs.Enums.ProcessNameEnum.波纹卷绕 ||
                uiModel.SilkWOProdNote.ProductionNote.Process.PrimaryName == CYVIVO.Core.Processs.Enums.ProcessNameEnum.捻丝卷绕 ||
                uiModel.SilkWOProdNote.ProductionNote.Process.PrimaryName == CYVIVO.Core.Processs.Enums.ProcessNameEnum.合捻退捻卷绕) &&
                                uiModel.SilkWOProdNote.ProductionNote.IsSampleOrderNew == CYVIVO.YesNo.是)
            {
                throw new Domain.Validation.ValidationException("样品订单不需首检".L10N());
            }
            var win = new WaitDialog();
            win.Width = 500;
            win.ShowInTaskbar = false;
            win.Text = "首件报检中，请稍等…";
            win.ProgressValue = new ProgressValue() { Percent = 100 };
            ThreadPool.QueueUserWorkItem(oo =>
            {
                try
                {
                    // The work order is looked up on the worker thread, off the UI thread. A
                    // missing record becomes a validation error that is alerted after the dialog
                    // closes.
                    var workOrder = uiModel.SilkWOProdNote.WorkOrderId.GetById<CYVIVO.MES.WorkOrders.WorkOrder>();
                    if (workOrder == null)
                        throw new Domain.Validation.ValidationException("创建报检参数失败，找不到id为{0}的工单".L10nFormat(uiModel.SilkWOProdNote.WorkOrderId));

                    var paramInfo = new FirstInspBillEvent()
                    {
                        ProductionNoteId = uiModel.SilkWOProdNote.ProductionNoteId,
                        CustShortName = uiModel.SilkWOProdNote.ProductionNote.CustShortName,
                        SilkModel = uiModel.SilkWOProdNote.WorkOrder.Product.ProductType,
                        WorkOrderId = workOrder.Id,
                        ItemId = workOrder.ProductId,
                        ShopId = uiModel.SilkWOProdNote.ProductionNote.Machine.WorkShopId ?? 0,
                        ResourceId = uiModel.SilkWOProdNote.ProductionNote.MachineId.Value,
                        ProcessIdList = new List<double>() { uiModel.SilkWOProdNote.ProductionNote.ProcessId.Value },
                        Qty = workOrder.PlanQty,
                        CollectionDate = DateTime.Now,
                        FactoryId = workOrder.FactoryId,
                        WorkGroupId = AppRuntime.IdentityId.GetById<Employee>()?.WorkGroupId,
                        ProductBatch = uiModel.SilkWOProdNote.ProductionNote.ProductBatch,
                    };
                    var service = AppRuntime.Service.Resolve<ICreateFirstInspBill>();
                    service.GenerateFirstInspBill(paramInfo);
                }
                catch (Exception ex)
                {
                    exc = ex;
                }
                // Runs whether the work succeeded or failed, so ShowDialog always returns.
                win.Dispatcher.BeginInvoke(new Action(() => win.DialogResult = true));
            });

            win.Topmost = true;
            win.ShowDialog();
            if (exc != null)
            {
                exc.Alert();
                return;
            }
            ClientRuntime.MessageService.ShowMessage("报检成功".L10N(), "提示".L10N());

        }
    }
}
