/*
 * Turns goods-receipt events into IQC inspection bills and publishes inspection results as
 * IqcBillEvent messages. CreateIqcBill builds and saves a bill from the event data. An
 * inspection-free bill is completed as acceptable and sent through SubmitMethod before it is
 * saved. A recurring-inspection bill gets a skip period instead. SubmitMethod and
 * SubmitAuditMethod build the outgoing event in the same way: one entry per child bill that has a
 * receive record, or else a single entry for the bill. GetBillRids adds the bill's barcodes to
 * that single entry.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Common;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.IQC.IqcBills;
using CYVIVO.Items;
using CYVIVO.QMS.Common;
using CYVIVO.Logging;
using CYVIVO.WorkFlow.Base;
using CYVIVO.Threading;
using CYVIVO.Warehouses;

namespace CYVIVO.IQC.IqcEvents
{
    public class IqcBillEventsController : DomainController
    {

        public virtual void CreateIqcBill(ReceiveGoodsEvent data)
        {
            try
            {
                // The placeholders are indexed out of argument order: {0} is the ASN number, {2}
                // the ASN line ID and {1} the item ID.
                LogManager.Logger.Info(StringExtension.L10nFormat("来料检验报检开始。Asn单号：{0},送货单行ID：{2},物料ID:{1},", data.AsnNo, data.ItemId, data.AsnDtlId));
                var inspectionModeController = AppRuntime.Service.Resolve<InspectionItemController>();
                var inspection = inspectionModeController.GetInspectionModes();
                // Without a configured inspection mode, a validation exception is raised before
                // any bill is built or saved.
                if (inspection == null)
                {
                    throw new ValidationException(StringExtension.L10N("请配置类型为来料检验，名称为正常的检验方式"));
                }
                var iqcBill = new IqcBill
                {
                    ReceiveRecordId = data.InspectionId,
                    No = AppRuntime.Service.Resolve<IqcBillController>().GetIqcBillNo(),
                    BatchNo = data?.BatchNo,
                    SupplierId = data.SupplierId,
                    ItemId = data.ItemId,
                    Qty = data.Qty,
                    PoId = data.PoId,
                    PoNo = data.PoNo,
                    AsnId = data.AsnId,
                    AsnNo = data.AsnNo,
                    AsnDetailId = data.AsnDtlId,
                    Lot = data.Lot,
                    IsUrgent = data.IsUrgent,
                    WarehouseId = data.WarehouseId,
                    InspectionMode = inspection,
                };
                //获取检验属性
                iqcBill.InspectionCharacteristics = AppRuntime.Service.Resolve<IqcBillController>().GetInspCharacteristicsValue(iqcBill);
                // An inspection-free bill is filled in as fully passed: PassQty equals the
                // received quantity, FailQty is 0 and the inspector is the automatic-pass one.
                // SubmitMethod then publishes it before the save below. If publishing throws, the
                // bill is never saved and the outer catch logs and rethrows.
                if (iqcBill.InspectionCharacteristics == InspectionCharacteristics.InspectionFree)
                {
                    var resp = iqcBill.GetRepository() as EntityRepository;
                    iqcBill.InspectionStatus = InspectionStatus.Completed;
                    iqcBill.InspectionResult = InspectionResult.Acceptable;
                    // Begin and end times come from two separate database-time calls, so they can
                    // differ slightly.
                    iqcBill.InspectDateBegin = resp.GetDbTime();
                    iqcBill.InspectDateEnd = resp.GetDbTime();
                    iqcBill.PassQty = data.Qty;
                    iqcBill.FailQty = 0;
                    iqcBill.InspectorId = AppRuntime.Service.Resolve<IqcBillController>().GetAutomaticPassInspectorId();
                    SubmitMethod(iqcBill);
                }
                else if (iqcBill.InspectionCharacteristics == InspectionCharacteristics.ItemRecurringInspection)
                {
                    AppRuntime.Service.Resolve<IqcBillController>().SetSkipPeriod(iqcBill);
                }
             
                RepositoryFactory.Save(iqcBill);
                // The report is written in the background using the saved bill's Id. Its
                // exceptions are caught and dropped, so a report failure never undoes or fails
                // bill creation.
                AsyncHelper.InvokeSafe(
                    () =>
                    {
                        try
                        {
                            AppRuntime.Service.Resolve<IqcBillController>().WritingReport(iqcBill.Id);
                        }
                        catch 
                        {

                        }
                    });
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown, so the caller still sees the failure.
                LogManager.Logger.Error("来料检验报检失败。原因：" + ex.Message, ex);
                throw;
            }
        }

        public virtual void SubmitMethod(IqcBill bill)
        {
            // Inacceptable results are never published from here. Only SubmitAuditMethod sends
            // results that carry a process mode.
            if (bill.InspectionResult == InspectionResult.Inacceptable)
                return;

            var iqcBillEvent = new IqcBillEvent();

            var iqcEvent = new IqcEvent { 
                InspectionId = bill.ReceiveRecordId, 
                Result = bill.InspectionResult, 
                InspectionBy = bill.InspectorId, 
                InspectionDate = bill.InspectDateEnd, 
                PassQty = bill.PassQty, 
                FailQty = bill.FailQty, 
            };
            iqcEvent.Rid = GetBillRids(bill);
            // A missing result defaults to Acceptable, but only on the bill-level entry. Child
            // entries keep their own result, even a null one.
            if (iqcEvent.Result == null)
                iqcEvent.Result = InspectionResult.Acceptable;
            // The bill-level entry and its rid list are published only when there are no child
            // bills. Otherwise only the child entries go out, without rids.
            if (bill.IqcChildBillList.Count > 0)
            {
                foreach (var li in bill.IqcChildBillList)
                {
                    // Children without a receive record are skipped. If every child is skipped,
                    // the event is published with an empty list.
                    if (li.ReceiveRecordId == null)
                        continue;
                    var item = new IqcEvent()
                    {
                        InspectionId = li.ReceiveRecordId,
                        Result = li.InspectionResult,
                        InspectionBy = li.InspectorId,
                        InspectionDate = li.InspectDateEnd,
                        PassQty = li.PassQty,
                        FailQty = li.FailQty,
                    };
                    iqcBillEvent.IqcBillEventList.Add(item);
                }
            }
            else
                iqcBillEvent.IqcBillEventList.Add(iqcEvent);
            try
            {
                AppRuntime.EventBus.Publish(iqcBillEvent);
            }
            catch (Exception ex)
            {
                // A publish failure is logged and rethrown, so it reaches CreateIqcBill's catch
                // when called from there.
                AppRuntime.Logger.Error($"调用WMS来料检验回传接口异常。异常信息：{ex.Message}");
                throw;
            }

        }
        /// <summary>
        /// Returns an empty list when BarcodeList is null. Otherwise it adds one RidModel per
        /// barcode, copying its SN, inspection result and broken-inspection flag.
        /// </summary>
        protected virtual List<RidModel> GetBillRids(IqcBill bill)
        {
            List<RidModel> rids = new List<RidModel>();
            var barcodes = bill.BarcodeList;
            if (barcodes == null)
                return rids;
            barcodes.ForEach(sn =>
            {
                rids.Add(new RidModel()
                {
                    Rid = sn.SN,
                    InspResult = sn.InspectionResult,
                    IsBrokenInsp = sn.IsBrokenInsp
                });
            });
            return rids;
        }

        /// <summary>
        /// Unlike SubmitMethod, this method publishes any result and adds the audit process mode,
        /// decision person and date. It dereferences FailedListAudit, so that must be set. Publish
        /// errors are not caught or logged here.
        /// </summary>
        public virtual void SubmitAuditMethod(IqcBill bill)
        {
            var iqcBillEvent = new IqcBillEvent();

            var iqcEvent = new IqcEvent { 
                InspectionId = bill.ReceiveRecordId, 
                Result = bill.InspectionResult, 
                InspectionBy = bill.InspectorId, 
                InspectionDate = bill.InspectDateEnd, 
                PassQty = bill.PassQty, 
                FailQty = bill.FailQty, 
                ProcessMode = bill.FailedListAudit.ProcessMode, 
                AuditBy = bill.FailedListAudit.DecisionPensonId,
                AuditDate = bill.FailedListAudit.DecisionDate
            };
            iqcEvent.Rid = GetBillRids(bill);
            if (bill.IqcChildBillList.Count > 0)
            {
                foreach (var li in bill.IqcChildBillList)
                {
                    if (li.ReceiveRecordId == null)
                        continue;
                    // Each child's audit fields come from its master bill's FailedListAudit, not
                    // from the child itself.
                    var item = new IqcEvent()
                    {
                        InspectionId = li.ReceiveRecordId,
                        Result = li.InspectionResult,
                        InspectionBy = li.InspectorId,
                        InspectionDate = li.InspectDateEnd,
                        PassQty = li.PassQty,
                        FailQty = li.FailQty,
                        ProcessMode = li.MasterBill.FailedListAudit.ProcessMode,
                        AuditBy = li.MasterBill.FailedListAudit.DecisionPensonId,
                        AuditDate = li.MasterBill.FailedListAudit.DecisionDate
                    };
                    iqcBillEvent.IqcBillEventList.Add(item);
                }
            }
            else
                iqcBillEvent.IqcBillEventList.Add(iqcEvent);

            AppRuntime.EventBus.Publish(iqcBillEvent);
        }
    }
}
