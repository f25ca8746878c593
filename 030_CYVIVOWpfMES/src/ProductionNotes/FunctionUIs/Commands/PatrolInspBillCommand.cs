/*
 * Creates a silk patrol inspection bill for the production note behind the process view. After the
 * user confirms, a thread-pool worker calls PatrolInspBillController while a modal wait dialog is
 * shown. The worker captures any exception and closes the dialog via its dispatcher, and the UI
 * thread then alerts the error or shows success. CanExecute always returns true, so no permission
 * is checked.
 */
using CYVIVO.MES.ProductionNotes;
using CYVIVO.PQC.PatrolInspBills;
using CYVIVO.Wpf.Controls.WaitProgress;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;
using System;
using System.Threading;
using System.Windows.Input;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.Commands
{
    /// <summary>
    /// 草丝巡检
    /// </summary>
    public class PatrolInspBillCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            Exception exc = null;
            var uiModel = parameter as BaseProcessViewModel;
            if (uiModel == null) throw new Domain.Validation.ValidationException("界面数据异常，请重新打开页面。".L10N());

            if (!ClientRuntime.MessageService.AskQuestion("是否确认创建草丝巡检单？".L10N()))
            {
                return;
            }
            var win = new WaitDialog();
            win.Width = 500;
            win.ShowInTaskbar = false;
            win.Text = "创建草丝巡检中，请稍等…";
            win.ProgressValue = new ProgressValue() { Percent = 100 };
            ThreadPool.QueueUserWorkItem(oo =>
            {
                try
                {
                    // A missing SilkWOProdNote or a ProductionNoteId of 0 counts as no production
                    // note. The error is raised on the worker and shown after the dialog closes.
                    if (uiModel.SilkWOProdNote==null|| uiModel.SilkWOProdNote?.ProductionNoteId == 0) throw new Domain.Validation.ValidationException("找不到对应的生产通知单".L10N());
                    // This value is null when ProductionNote is null, and is passed on as-is.
                    var colorMotherChanged = uiModel.SilkWOProdNote.ProductionNote?.ColorMotherChanged;
                    var service = AppRuntime.Service.Resolve<PatrolInspBillController>();
                    service.GenerateSilkPatrolInspBill(uiModel.SilkWOProdNote.ProductionNoteId, colorMotherChanged);
                }
                catch (Exception ex)
                {
                    exc = ex;
                }
                // Queued on the dialog's own thread whether or not the work failed, so ShowDialog
                // always returns.
                win.Dispatcher.BeginInvoke(new Action(() => win.DialogResult = true));
            });

            win.Topmost = true;
            win.ShowDialog();
            if (exc != null)
            {
                exc.Alert();
                return;
            }
            ClientRuntime.MessageService.ShowMessage("草丝巡检创建成功".L10N(), "提示".L10N());

        }
    }
}
