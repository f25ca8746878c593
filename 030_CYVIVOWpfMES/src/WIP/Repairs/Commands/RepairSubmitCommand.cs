/*
 * Validates the repair form and submits a repair record through EvtatroRepairController. The scan
 * mode chooses between the product path and the finished-serial-number path. After a submit, the
 * form is reset and focus returns to the barcode for the next scan. Any validation or submit
 * exception is caught and shown on the view model rather than propagated.
 */
using DevExpress.Xpf.Core;
using CYVIVO.MES.TaskManagement;
using CYVIVO.MES.TaskManagement.Repairs;
using CYVIVO.MES.TaskManagement.Repairs.ViewModels;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Wpf.Command;
using System;
using System.Linq;

namespace CYVIVO.Wpf.MES.WIP.Repairs.Commands
{
    [Command(ImageName = "Check", Label = "提交", ToolTip = "提交", GroupType = DXToolBarItemAlignment.Left)]
    public class RepairSubmitCommand : DetailViewCommand
    {
        public override bool CanExecute(DetailLogicalView view)
        {
            EvtatroRepairViewModel model = view.Current as EvtatroRepairViewModel;
            if (model == null)
            {
                return false;
            }
            // Enabled when a dispatch task is loaded or the mode is ScanFinishSN, but never in
            // SelectWorkStation. For example, SelectProduct with no DispatchTask stays disabled.
            return model != null && (model.DispatchTask != null || model.ScanMode == EvtatroRepairScanMode.ScanFinishSN) && model.ScanMode != EvtatroRepairScanMode.SelectWorkStation;
        }

        public override void Execute(DetailLogicalView view)
        {
            var model = view.Current as EvtatroRepairViewModel;
            try
            {
                #region 校验
                // The checks run in order and stop at the first failure, so only one message is
                // shown at a time.
                if (model.RepairCategory.IsNullOrEmpty()) throw new Domain.Validation.ValidationException("维修分类不能为空".L10N());
                if (model.RepairQty <= 0) throw new Domain.Validation.ValidationException("报修数量不能为0".L10N());
                if (model.Reason.IsNullOrEmpty()) throw new Domain.Validation.ValidationException("维修原因不能为空".L10N());
                // A source document is required only for process-inspection and
                // finished-inspection sources. Every other source skips this check.
                switch (model.EvtatroRepairSourceMode)
                {
                    case EvtatroRepairSourceMode.ProcessInspect:
                        if (model.SamplingInspBillId <= 0) throw new Domain.Validation.ValidationException("来源为过程检验单，来源单据不能为空".L10N());
                        break;
                    case EvtatroRepairSourceMode.FinInspect:
                        if (model.FinInspBillId <= 0) throw new Domain.Validation.ValidationException("来源为成品检验单，来源单据不能为空".L10N());
                        break;
                    default:
                        break;
                }
                if (model.ResponProcessId == null) throw new Domain.Validation.ValidationException("责任工序不能为空".L10N());
                // Only the rows ticked in the task list are submitted, and at least one must be
                // ticked.
                var selectData = model.RepairTaskList.Where(p => p.IsSelect).ToList();
                if (!selectData.Any()) throw new Domain.Validation.ValidationException("维修任务不能为空".L10N());
                #endregion

                var controller = AppRuntime.Service.Resolve<EvtatroRepairController>();
                // A mode that is neither SelectProduct nor ScanFinishSN submits nothing, yet still
                // reaches the reset and the success message.
                if (model.ScanMode == EvtatroRepairScanMode.SelectProduct)
                {
                    // The product path ties the record to the dispatch task.
                    RepariRecord record = controller.SubmitProductRepairRecord(selectData, model.DispatchTaskId,
                        model.RepairQty, model.Reason, model.RepairCategory, model.ResponProcessId, model.RepairSnList);
                    model.SetRepairRecordList(record);
                }
                if (model.ScanMode == EvtatroRepairScanMode.ScanFinishSN)
                {
                    // The finished-SN path ties the record to the work order instead of a dispatch
                    // task.
                    RepariRecord record = controller.SubmitFinishRepairRecord(selectData, model.WorkOrderId, model.RepairQty, model.Reason, model.RepairCategory,
                        model.ResponProcessId, model.RepairSnList);
                    model.SetRepairRecordList(record);
                }
                // Reset runs only after the checks and submit succeed, so a failure keeps the
                // entered data for correction.
                model.Reset();
                model.FocuseBarcode();
                model.ShowTips("提交成功!请继续..");
            }
            catch (Exception e)
            {
                model.ShowError(e);
            }
        }
    }
}
