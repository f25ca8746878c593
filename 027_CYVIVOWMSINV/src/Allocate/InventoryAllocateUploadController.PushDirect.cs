/*
 * Synchronises a WMS inventory allocation bill with the ERP as a chain of upload steps, each
 * picked by a numeric cloudType. InventoryAllocateUploadErp calls itself with the next step after
 * each successful ERP response. For an apply-sourced bill the order is 4 (audit the apply bill) →
 * 1 (push it to a direct transfer and store the returned keys) → 8 (terminate cancelled apply
 * rows) → 0 (edit-save) → 3 (submit) → 2 (audit). Manual, Pick or unsourced bills enter at 0 and
 * create the direct transfer before submit and audit. The ERP entry ids written by DirectSetErpkey
 * are read back by the later edit, submit and audit steps, so those steps depend on it running
 * first.
 */
namespace CYVIVO.WMS.INV.Allocate
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json;
    using CYVIVO.Common;
    using CYVIVO.Core.InvOrgExt;
    using CYVIVO.Core.Items;
    using CYVIVO.Data;
    using CYVIVO.Data.Transaction;
    using CYVIVO.Domain;
    using CYVIVO.EventMessages.ErpUpdaLoad;
    using CYVIVO.EventMessages.ErpUpdaLoad.Data;
    using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
    using CYVIVO.Inventory.Task;
    using CYVIVO.Resources;
    using CYVIVO.Services;
    using CYVIVO.WMS.Receipt;
    using CYVIVO.WMS.Shipment;
    using CYVIVO.WMS.Common;
    using System.Data;
using SourceType = CYVIVO.Inventory.Task.SourceType;

    public partial class InventoryAllocateUploadController : DomainController
    {

        /// <summary>
        /// 库存调拨单同步ERP入口
        /// </summary>
        /// <param name="inv">库调单</param>
        /// <param name="cloudType">同步类型，0=创建保存，1=下推保存，2=审核，3=提交，4= 申请单审核，8=调拨申请业务终止</param>
        public virtual void InventoryAllocateUploadErp(InventoryAllocate inv, int cloudType, double? ErpBatchId = null)
        {
            // Each case ends with return. A failed or unsuccessful ERP response stops the chain at
            // that step, because the next step is only called inside the IsSuccess branch.
            switch (cloudType)
            {
                case 0:
                    // Reloads the bill so the edit-save sees the ErpKey values that
                    // DirectSetErpkey wrote to the database during step 1.
                    inv = RF.GetById<InventoryAllocate>(inv.Id);
                    // Apply-sourced bills already have a direct transfer in the ERP from the push,
                    // so they are edit-saved. Other listed source types create a new one. Any
                    // source type not listed makes no call and ends the chain here.
                    if (inv.SourceType == SourceType.ApplyAllocate) // 申请调拨
                    {
                        var upResult = this.EditErpDirect(inv, ErpBatchId);
                        var res = JsonConvert.DeserializeObject<ErpResult>(upResult.ResponseStr);
                        if (res.Result.ResponseStatus.IsSuccess)
                        {
                            // Step 3 (submit) follows a successful save.
                            this.InventoryAllocateUploadErp(inv, 3, ErpBatchId);
                        }
                    }
                    else if (inv.SourceType == SourceType.None || inv.SourceType == SourceType.Manual || inv.SourceType == SourceType.Pick)
                    {
                        var upResult = this.CreateErpDirect(inv, ErpBatchId);
                        var res = JsonConvert.DeserializeObject<ErpResult>(upResult.ResponseStr);
                        if (res.Result.ResponseStatus.IsSuccess)
                        {
                            this.InventoryAllocateUploadErp(inv, 3, ErpBatchId);
                        }
                    }
                    // The save response is parsed as ErpResult. Its ResponseStatus decides whether
                    // to continue.
                    return;
                case 1:
                    inv = RF.GetById<InventoryAllocate>(inv.Id);
                    // The push sends only the Finish details, grouped by their apply-bill entry
                    // (SourceKey).
                    var pushResult = this.PushDirectAllocate(inv, ErpBatchId);
                    var pRes = JsonConvert.DeserializeObject<ErpResult>(pushResult.ResponseStr);
                    if (pRes.Result.ResponseStatus.IsSuccess)
                    {
                        // ResponseCode from the push is the new direct-transfer bill key. It is
                        // used to fetch the saved bill and copy its header and entry ids onto the
                        // WMS records.
                        var setRes = this.DirectSetErpkey("STK_TransferDirect", pushResult.ResponseCode, inv);
                        // Step 8 runs next with this reloaded instance, which now holds the detail
                        // ErpKeys set in memory by DirectSetErpkey.
                        this.InventoryAllocateUploadErp(inv, 8, ErpBatchId);
                    }
                    return;
                case 2:// 审核
                    inv = RF.GetById<InventoryAllocate>(inv.Id);
                    AuditParam auditRes = new AuditParam();
                    // Apply-sourced bills are addressed by the ERP key stored on the header during
                    // step 1. The other source types are addressed by their WMS bill number, which
                    // CreateDirectUpLoadParam sent as FBillNo.
                    if (inv.SourceType == SourceType.ApplyAllocate) // 申请单审核
                    {
                        auditRes.Ids = inv.ErpKey;
                    }
                    else if (inv.SourceType == SourceType.None || inv.SourceType == SourceType.Manual || inv.SourceType == SourceType.Pick)
                    {
                        auditRes.Numbers = new List<string> { inv.No };
                    }

                    // Detail ids are only joined into the upload log, e.g. details 5 and 9 give
                    // "5,9".
                    var dtlIds = string.Join(",", inv.InventoryAllocateDetailList.Select(TempN => TempN.Id));

                    // Audit is the last step and is not followed by another call.
                    this.InvUploadErpAudit("库存调拨直接调拨单审核", "STK_TransferDirect", inv.No, inv.Id, dtlIds, auditRes, ErpBatchId);
                    return;
                case 3: // 提交
                    inv = RF.GetById<InventoryAllocate>(inv.Id);
                    SubmitParam subRes = new SubmitParam();
                    if (inv.SourceType == SourceType.ApplyAllocate) // 申请单审核
                    {
                        // This is the same key rule as the audit step. The header ErpKey is the
                        // ResponseCode saved by DirectSetErpkey.
                        subRes.Ids = inv.ErpKey;
                    }
                    else if (inv.SourceType == SourceType.None || inv.SourceType == SourceType.Manual || inv.SourceType == SourceType.Pick)
                    {
                        subRes.Numbers = new List<string> { inv.No };
                    }
                    string fromId = "STK_TransferDirect";
                    string logName = "库存调拨直接调拨单提交";

                    var dtls = string.Join(",", inv.InventoryAllocateDetailList.Select(TempN => TempN.Id));

                    var log = new UploadLog(logName, fromId, inv.No, inv.Id, dtls, ErpBatchId);
                    // Operation code 3 is submit, matching the cloudType numbering used for the
                    // other calls.
                    var subUpRes = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(fromId, 3, log, subRes);

                    var subRes2 = JsonConvert.DeserializeObject<ErpResult>(subUpRes.ResponseStr);
                    if (subRes2.Result.ResponseStatus.IsSuccess)
                    {
                        // Step 2 (audit) follows a successful submit.
                        this.InventoryAllocateUploadErp(inv, 2, ErpBatchId);
                    }
                    return;
                case 4:// 申请调拨单审核,新加审核步骤
                    inv = RF.GetById<InventoryAllocate>(inv.Id);
                    AuditParam reqRes = new AuditParam();
                    if (inv.SourceType == SourceType.ApplyAllocate) // 申请单审核
                    {
                        // The apply bill in the ERP is identified by the bill's SourceKey. For
                        // other source types Ids stays unset and the audit request is still sent.
                        reqRes.Ids = inv.SourceKey;
                    }
                    var dtlsSa = string.Join(",", inv.InventoryAllocateDetailList.Select(TempN => TempN.Id));
                    var reqUpdResDt = this.InvUploadErpAudit("库存调拨申请单审核", "STK_TRANSFERAPPLY", inv.No, inv.Id, dtlsSa, reqRes, ErpBatchId);
                    var sendUpDt= JsonConvert.DeserializeObject <ErpResult>(reqUpdResDt.ResponseStr);
                    if (sendUpDt.Result.ResponseStatus.IsSuccess)
                    {
                        // Step 1 (push to direct transfer) follows a successful apply-bill audit.
                        this.InventoryAllocateUploadErp(inv, 1, ErpBatchId);
                    }
                    return;
                // This case does not reload the bill. It uses the instance passed in from step 1.
                case 8: // 申请单业务终止
                    var mofiTer = "STK_TRANSFERAPPLY";

                    // Only requirement rows with a cancelled quantity are terminated on the apply
                    // bill. Rows with CancelQty 0 are left untouched.
                    var requerList = inv.RequirementList.Where(p => p.CancelQty > 0);

                    // Groups the cancelled rows by their apply-bill entry key. The groups are used
                    // only to build the log text.
                    var sorceNoDt = requerList.GroupBy(s => s.SourceKey).ToDictionary(s => s.Key, p => p.ToList());
                    if (requerList.Count() > 0)
                    {
                        List < PKEntryId > terms= new List<PKEntryId>();
                        // A single termination entry covers the whole apply bill. Its EntryIds are
                        // the distinct entry keys: rows r1 and r2 on entry 11 and r3 on entry 12
                        // give "11,12".
                        terms.Add( new PKEntryId { Id=inv.SourceKey, EntryIds = string.Join(",", requerList.Select(p=>p.SourceKey).Distinct()) });
                        var termRes = new TerminationParam(terms, null, inv.SourceKey);

                        List<string> dtlIdList = new List<string>();
                        // Log ids are comma-joined within an entry and semicolon-joined between
                        // entries. The example above gives "r1,r2;r3" in dictionary order.
                        sorceNoDt.ForEach(p=> dtlIdList.Add(string.Join(",", p.Value.Select(s => s.Id))));
                        log = new UploadLog("调拨申请单业务终止", mofiTer, inv.No, inv.Id, string.Join(";", dtlIdList), ErpBatchId);
                        // Operation code 8 is business termination on the apply-bill form.
                        var termUpRes = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(mofiTer, 8, log, termRes);
                        var termRes2 = JsonConvert.DeserializeObject<ErpResult>(termUpRes.ResponseStr);
                        if (termRes2.Result.ResponseStatus.IsSuccess)
                        {
                            // After termination the chain goes on to the edit-save.
                            this.InventoryAllocateUploadErp(inv, 0, ErpBatchId);
                        }
                    }
                    else
                    {
                        // With nothing to terminate, the chain goes straight to the edit-save so
                        // the sequence is not blocked.
                        this.InventoryAllocateUploadErp(inv, 0, ErpBatchId);
                    }
                    return;
            }
        }

        /// <summary>
        /// 创建直接调拨单、直接调拨单--下推参数
        /// </summary>
        /// <param name="toId"></param>
        /// <param name="dtlDic"></param>
        public virtual PushParam CreateDetailPushParam(string toId, Dictionary<string, List<InventoryAllocateDetail>> dtlDic)
        {
            PushParam pushParam = new PushParam(toId, "", null, null);
            // Every dictionary key is one source entry id, so the push covers exactly the grouped
            // entries.
            pushParam.EntryIds = string.Join(",", dtlDic.Select(TempN => TempN.Key));
            pushParam.IsEnableDefaultRule= "true";
            pushParam.IsDraftWhenSaveFail = "true";
            pushParam.RuleId = "evtatro_DJZH_DBSQ-ZJDBD_MOM";

            Dictionary<string, string> pushTotal = new Dictionary<string, string>();
            foreach (var item in dtlDic)
            {
                // Each entry gets the number of extra details beyond the first, as a string. An
                // entry with three details maps to "2", and one with a single detail maps to "0".
                pushTotal.Add(item.Key, (item.Value.Count - 1).ToString());
            }
            pushParam.CustomParams = pushTotal;
            return pushParam;
        }

        private ErpUpLoadResult InvUploadErpAudit(string logName, string fromId, string no, double billId, string detailIds,
              AuditParam auditParam, double? ErpBatchId = null)
        {
            var log = new UploadLog(logName, fromId, no, billId, detailIds, ErpBatchId);
            // Operation code 2 is audit. The caller gets the raw upload result and parses its
            // response itself.
            return AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(fromId, 2, log, auditParam);
        }

        #region 直接调拨

        /// <summary>
        /// 准备申请单的参数，下推为 直接调拨单
        /// </summary>
        /// <param name="so"></param>
        /// <param name="ErpBatchId"></param>
        private ErpUpLoadResult PushDirectAllocate(InventoryAllocate so, double? ErpBatchId)
        {
            // The push is issued from the apply-bill form. The target form STK_TransferDirect goes
            // into the PushParam.
            string toId = "STK_TRANSFERAPPLY";
            var dtlList = so.InventoryAllocateDetailList.Where(s => s.AllocateState == AllocateState.Finish);
            // Grouping by SourceKey makes one push entry per apply-bill entry. Two details on the
            // same entry become one key with a count of 2.
            var sorceNoDt = dtlList.GroupBy(s => s.SourceKey).ToDictionary(s => s.Key, p => p.ToList());
            PushParam pushParam = this.CreateDetailPushParam("STK_TransferDirect", sorceNoDt);

            List<string> dtlIdList = new List<string>();
            // Builds the log text as comma-separated detail ids per entry, with entries separated
            // by semicolons.
            sorceNoDt.ForEach(p => dtlIdList.Add(string.Join(",", p.Value.Select(s => s.Id))));
            var log = new UploadLog("库存调拨申请单下推直接调拨单", toId, so.No, so.Id, string.Join(";", dtlIdList), ErpBatchId);
            // Operation code 1 is push.
            var upRes = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(toId, 1, log, pushParam);
            return upRes;
        }

        /// <summary>
        /// 准备申请单的参数， 选中明细下推为 直接调拨单
        /// </summary>
        /// <param name="so"></param>
        /// <param name="dtlIds"></param>
        /// <param name="ErpBatchId"></param>
        private ErpUpLoadResult AppointDtlPushDirectAllocate(InventoryAllocate so, List<double> dtlIds, double? ErpBatchId)
        {
            string toId = "STK_TRANSFERAPPLY";
            // Unlike PushDirectAllocate, the selection is by the given detail ids and ignores
            // AllocateState.
            var dtlList = so.InventoryAllocateDetailList.Where(s => dtlIds.Contains(s.Id));
            var sorceNoDt = dtlList.GroupBy(s => s.SourceKey).ToDictionary(s => s.Key, p => p.ToList());
            PushParam pushParam = this.CreateDetailPushParam("STK_TransferDirect", sorceNoDt);

            // The log lists the requested ids as passed, semicolon-separated, even if some of them
            // are not on this bill.
            var log = new UploadLog("库存调拨申请单按明细下推直接调拨单", toId, so.No, so.Id, string.Join(";", dtlIds), ErpBatchId);
            var upRes = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(toId, 1, log, pushParam);
            return upRes;
        }

        /// <summary>
        /// 保存单,设置单子 ERPKEY
        /// </summary>
        /// <param name="fromId"></param>
        /// <param name="ResponseCode"></param>
        /// <param name="inv"></param>
        public virtual Dictionary<double, string> DirectSetErpkey(string fromId, string ResponseCode, InventoryAllocate inv)
        {
            // Reads the saved direct-transfer bill back by its key. When the read-back reports
            // failure, nothing is written and the current in-memory keys are returned.
            var direcRes = AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes(fromId, ResponseCode, new DirectRes());
            if (direcRes.IsSuccess)
            {
                var dirLst = direcRes.Result as List<DirectRes>;
                // The header and all detail updates share one WMS transaction. Without
                // mts.Complete they are not committed.
                using (SingleTransactionScope mts = DbAccesserFactory.TransactionScope("WMS"))
                {
                    // The header stores the ERP bill key and the bill number from the first
                    // returned row.
                    DB.Update<InventoryAllocate>().Set(TempN => TempN.ErpKey, ResponseCode).Set(TempN => TempN.ErpNo, dirLst.First().FBillNo).Where(TempN => TempN.Id == inv.Id).Execute();

                    // Collects entry ids that are already assigned, so each ERP entry is matched
                    // to at most one WMS detail.
                    List<string> ErpKeys = new List<string>();
                    foreach (var deliv in inv.InventoryAllocateDetailList.Where(s => s.AllocateState == AllocateState.Finish))
                    {
                        // Matches each Finish detail to the first unclaimed ERP entry linked to
                        // the same source entry. Details d1 and d2 on source S1 with ERP entries
                        // E1 and E2 get E1 and E2 in list order.
                        var dir = dirLst.Where(TempN => TempN.FBillEntry_Link_FSId == deliv.SourceKey&&!ErpKeys.Contains(TempN.FBillEntry_Fentryid)).FirstOrDefault();
                        // With no match, the detail's ErpKey becomes null in memory and in the
                        // database.
                        deliv.ErpKey = dir?.FBillEntry_Fentryid;
                        DB.Update<InventoryAllocateDetail>().Set(TempN => TempN.ErpKey, dir?.FBillEntry_Fentryid).Where(TempN => TempN.Id == deliv.Id).Execute();
                        ErpKeys.Add(deliv.ErpKey);
                    }
                    mts.Complete();
                }
            }
            // The result covers every detail on the bill, including those not in Finish state,
            // keyed by detail Id.
            Dictionary<double, string> dtllErpkeydt = inv.InventoryAllocateDetailList.ToDictionary(TempN => TempN.Id, TempN => TempN.ErpKey);
            return dtllErpkeydt;
        }

        /// <summary>
        /// 保存单,按明细设置单子 ERPKEY
        /// </summary>
        /// <param name="fromId"></param>
        /// <param name="ResponseCode"></param>
        /// <param name="inv"></param>
        /// <param name="dtlIds"></param>
        public virtual Dictionary<double, string> AppointDtlDirectSetErpkey(string fromId, string ResponseCode, InventoryAllocate inv, List<double> dtlIds)
        {
            var direcRes = AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes(fromId, ResponseCode, new DirectRes());
            if (direcRes.IsSuccess)
            {
                // Unlike DirectSetErpkey, this variant leaves the header untouched. Each selected
                // detail records the bill key and number itself, so several ERP bills can back one
                // WMS bill.
                var dirLst = direcRes.Result as List<DirectRes>;
                using (SingleTransactionScope mts = DbAccesserFactory.TransactionScope("WMS"))
                {
                    List<string> ErpKeys = new List<string>();
                    // Only details whose Id is in dtlIds are matched, using the same
                    // first-unclaimed-entry rule as DirectSetErpkey.
                    List<InventoryAllocateDetail> dtls = inv.InventoryAllocateDetailList.Where(p => dtlIds.Contains(p.Id)).ToList();
                    foreach (var deliv in dtls)
                    {
                        var dir = dirLst.Where(TempN => TempN.FBillEntry_Link_FSId == deliv.SourceKey && !ErpKeys.Contains(TempN.FBillEntry_Fentryid)).FirstOrDefault();
                        deliv.ErpKey = dir?.FBillEntry_Fentryid;
                        // BillErpKey saved here is what AppointDtlEditErpDirect later sends to
                        // address the bill.
                        DB.Update<InventoryAllocateDetail>().Set(TempN => TempN.ErpKey, dir?.FBillEntry_Fentryid).Set(TempN => TempN.BillErpKey, ResponseCode)
                            .Set(TempN => TempN.BillErpNo, dir?.FBillNo).Where(TempN => TempN.Id == deliv.Id).Execute();
                        ErpKeys.Add(deliv.ErpKey);
                    }
                    mts.Complete();
                }
            }
            // Details outside the selection are returned with their existing ErpKey.
            Dictionary<double, string> dtllErpkeydt = inv.InventoryAllocateDetailList.ToDictionary(TempN => TempN.Id, TempN => TempN.ErpKey);
            return dtllErpkeydt;
        }
        #endregion

        #region 修改保存

        /// <summary>
        /// 修改保存
        /// </summary>
        /// <param name="inv"></param>
        private ErpUpLoadResult EditErpDirect(InventoryAllocate inv, double? ErpBatchId = null)
        {
            string fromId = "STK_TransferDirect";
            // Only Finish details are sent in the edit-save, matching the set that was pushed and
            // keyed in DirectSetErpkey.
            var dtlList = inv.InventoryAllocateDetailList.Where(s => s.AllocateState == AllocateState.Finish);
            // Groups details by their ERP entry id, so details that share an entry are passed
            // together.
            var dtlDic = dtlList.GroupBy(s => s.ErpKey).ToDictionary(s => s.Key, p => p.ToList());
            // Loads all serial numbers of the bill in one query and indexes them by detail Id for
            // the parameter builder.
            var snDic = this.Query<InventoryAllocateSn>().Where(s => s.InventoryAllocateId == inv.Id).ToList().GroupBy(p => p.InventoryAllocateDetailId).ToDictionary(s => s.Key, p => p.ToList());

            // Operation code 0 below is the save call used for both create and edit.
            var upLoadParam = EditDirectUpLoadParam(inv, dtlDic, snDic);
            // 上传ERP
            var log = new UploadLog("库存调拨直接调拨单修改保存", fromId, inv.No, inv.Id, string.Join(",", dtlList.Select(TempN=>TempN.Id)), ErpBatchId);
            var upRes = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(fromId, 0, log, upLoadParam);
            return upRes;
        }

        /// <summary>
        /// 按明细修改保存
        /// </summary>
        /// <param name="inv"></param>
        private ErpUpLoadResult AppointDtlEditErpDirect(InventoryAllocate inv, List<double> dtlIds, double? ErpBatchId = null)
        {
            string fromId = "STK_TransferDirect";
            // The selection follows the given ids rather than AllocateState.
            var dtlList = inv.InventoryAllocateDetailList.Where(s => dtlIds.Contains(s.Id));
            var dtlDic = dtlList.GroupBy(s => s.ErpKey).ToDictionary(s => s.Key, p => p.ToList());
            var snDic = this.Query<InventoryAllocateSn>().Where(s => s.InventoryAllocateId == inv.Id).ToList().GroupBy(p => p.InventoryAllocateDetailId).ToDictionary(s => s.Key, p => p.ToList());

            // The first selected detail's BillErpKey identifies the ERP bill to edit, so all
            // selected details should belong to the same bill.
            var upLoadParam = EditDirectUpLoadParam(inv, dtlDic, snDic,dtlList.FirstOrDefault().BillErpKey);
            // 上传ERP
            var log = new UploadLog("库存调拨直接调拨单按明细修改保存", fromId, inv.No, inv.Id, string.Join(",", dtlList.Select(TempN => TempN.Id)),ErpBatchId);
            var upRes = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(fromId, 0, log, upLoadParam);
            return upRes;
        }

        #endregion

        #region 创建保存

        /// <summary>
        /// 创建保存
        /// </summary>
        /// <param name="inv"></param>
        private ErpUpLoadResult CreateErpDirect(InventoryAllocate inv, double? ErpBatchId = null)
        {
            string fromId = "STK_TransferDirect";
            // Only Finish details are created in the ERP. Their ids form the log text.
            var dtlList = inv.InventoryAllocateDetailList.Where(s => s.AllocateState == AllocateState.Finish).ToList();
            // Serial numbers for the whole bill are loaded once and later looked up per detail.
            var snDic = this.Query<InventoryAllocateSn>().Where(s => s.InventoryAllocateId == inv.Id).ToList().GroupBy(p => p.InventoryAllocateDetailId).ToDictionary(s => s.Key, p => p.ToList());

            var upLoadParam = CreateDirectUpLoadParam(inv, dtlList, snDic);
            // 上传ERP
            var log = new UploadLog("库存调拨直接调拨单创建保存", fromId, inv.No, inv.Id, string.Join(",", dtlList.Select(TempN => TempN.Id)), ErpBatchId);
            var upRes = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(fromId, 0, log, upLoadParam);
            return upRes;
        }

        /// <summary>
        /// 创建保存的参数
        /// </summary>
        /// <param name="so"></param>
        /// <param name="dtlList"></param>
        /// <param name="snDic"></param>
        public virtual UpLoadParam<CreateDirectParam> CreateDirectUpLoadParam(InventoryAllocate so, List<InventoryAllocateDetail> dtlList, Dictionary<double, List<InventoryAllocateSn>> snDic)
        {
            var direct = new CreateDirectParam();
            var dtlParmList = new List<CreateDirectDetail>();
            // The WMS bill number becomes the ERP bill number. Submit and audit later address
            // non-apply bills by this same number.
            direct.FBillNo = so.No;
            direct.FBillTypeID = new Number { FNumber = "ZJDB01_SYS" };
            // The stock organisation number comes from InvOrgExtController.GetExternalId.
            direct.FStockOrgId = new Number { FNumber = AppRuntime.Service.Resolve<InvOrgExtController>().GetExternalId() };
            // The date is sent as DateTime.ToString output, so its text format follows the current
            // culture.
            direct.FDate = DateTime.Now.ToString();
            foreach (var dtl in dtlList)
            {
                // The quantity sent is AssignQty. Lot and warehouse numbers use null-conditional
                // access, so a missing lot or warehouse sends a null number instead of throwing.
                var dtlParm = new CreateDirectDetail
                {
                    FMaterialId = new Number { FNumber = dtl.Item.Code },
                    FQty = dtl.AssignQty,
                    FLot = new Number { FNumber = dtl.Lot?.LotAtt04 },
                    FSrcStockId = new Number { FNumber = dtl.SourceErpWarehouse?.Code },
                    FDestStockId = new Number { FNumber = dtl.ToErpWarehouse?.Code },
                };
                // FBomId is set only when LotAtt08 has text. Otherwise the field stays unset.
                if (!string.IsNullOrEmpty(dtl.Lot?.LotAtt08))
                {
                    dtlParm.FBomId = new Number { FNumber = dtl.Lot?.LotAtt08 };
                }

                // A separate query runs per detail and takes the first ItemStockData row for the
                // item.
                var itemStock = this.Query<ItemStockData>().Where(p => p.ItemId == dtl.ItemId).FirstOrDefault();
                var curDt = DateTime.Now;
                var edDate = curDt.AddDays(365);
                if (itemStock != null)
                {
                    // Production and expiry dates are sent only when that row has a ShelfLife.
                    // Production is the current time and expiry comes from ComputeEndDate.
                    if (itemStock.ShelfLife != null)
                    {
                        edDate = AppRuntime.Service.Resolve<ItemExtController>().ComputeEndDate(itemStock, curDt);
                        dtlParm.FProduceDate = curDt.ToString();
                        dtlParm.FExpiryDate = edDate.ToString();
                    }
                }

                List<BaseSerialSubEntity> snList = new List<BaseSerialSubEntity>();
                // Serial numbers are attached only when the item is SN-managed and the detail has
                // SN records. Otherwise FSerialSubEntity is an empty list.
                if (CheckItemIsSnManage(dtl.ItemId) && snDic.TryGetValue(dtl.Id, out List<InventoryAllocateSn> snList2))
                {
                    foreach (var sn in snList2)
                    {
                        var sner = new BaseSerialSubEntity { FSerialNo = sn.SN };
                        snList.Add(sner);
                    }
                }
                dtlParm.FSerialSubEntity = snList;
                dtlParmList.Add(dtlParm);
            }

            direct.FBillEntry = dtlParmList;


            // The header with all its entries is wrapped for the generic ErpUpload call.
            var upLoadParam = new UpLoadParam<CreateDirectParam>(direct);
            return upLoadParam;
        }

        #endregion
        /// <summary>
        /// 检测物料是否启用SN管理
        /// </summary>
        /// <returns></returns>
        public virtual bool CheckItemIsSnManage(double itemId)
        {
            // Returns true if any ItemStockData row for the item has IsSnManage set, not only the
            // first row.
            var itemDatas = this.Query<ItemStockData>().Where(p => p.ItemId == itemId && p.IsSnManage == true).ToList();
            return itemDatas.Count > 0;
        }
    }
}
