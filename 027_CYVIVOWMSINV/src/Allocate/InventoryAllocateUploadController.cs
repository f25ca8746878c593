/*
 * Sends a warehouse stock-transfer document and its finished detail lines to the ERP through the
 * IErpUpload service, one ERP step per call, chosen by the integer cloudType.
 * InventoryAllocateUploadErp chains its steps by calling itself: 4 audits the transfer
 * application, 1 pushes it down to a direct transfer, 8 terminates leftover application
 * quantities, 0 saves the direct transfer (edit or create), 3 submits it and 2 audits it. Most
 * steps move on only when the ERP response JSON reports success. ExtinterFaceDirectInvUploadErp
 * runs a per-detail chain: 1 pushes down under a lock, then 0 edits, 3 submits and 2 audits. Later
 * steps depend on state written to each detail row by earlier ones: the IsUploadErp and
 * IsUploadErpSave flags, and the ERP bill number and key. The private helpers build save
 * parameters from lots, warehouses and serial numbers, and write ERP responses back to the detail
 * rows inside transaction scopes.
 */
using Newtonsoft.Json;
using CYVIVO.Core.InvOrgExt;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.INV.Allocate
{
    public partial class InventoryAllocateUploadController : DomainController
    {
        #region 推送ERP
        /// <summary>
        /// 推送ERP
        /// </summary>
        /// <param name="inv"></param>
        /// <param name="cloudType"></param>
        public virtual void InventoryAllocateUploadErpToInf(InventoryAllocate inv, int cloudType) //trans
        {
            //推送ERP前先把单据流转到接口表中
            var ErpBatchId = AppRuntime.Service.Resolve<IErpUpload>().SaveUploadInvTransactionsToInf(inv.No);
            // The document's transactions are first copied into the interface table. The batch id
            // returned by that copy tags the upload log of every step in the chain. dtlIds is
            // passed as null, so each step picks its own detail lines.
            InventoryAllocateUploadErp(inv, cloudType, null, ErpBatchId.Value);
        }
        /// <summary>
        /// 推送ERP
        /// </summary>
        /// <param name="inv"></param>
        /// <param name="cloudType"></param>
        public virtual void InventoryAllocateUploadErp(InventoryAllocate inv, int cloudType, List<double> dtlIds, double? ErpBatchId = null) //trans
        {
            // Each case is one ERP step. On success, a step calls this method again with the next
            // step's number. For example, a self-built direct transfer entered at 0 runs 0, then
            // 3, then 2.
            switch (cloudType)
            {
                //直接调拨单：单据同步
                case 0:
                    {
                        // The document is reloaded so that detail flags and keys written by
                        // earlier steps are current.
                        inv = RF.GetById<InventoryAllocate>(inv.Id);
                        // The source document is found by matching its No against this document's
                        // SourceNo. Its SourceType decides whether the ERP bill already exists and
                        // is edited, or must be created.
                        var invSource = Query<InventoryAllocate>().Where(s => s.No == inv.SourceNo).FirstOrDefault();
                        //判断是从“调拨申请单-直接调拨单”下推过来的，还是自建的
                        if (invSource.SourceType == SourceType.InventoryAllocateCreate)
                        {
                            // If the caller gave no ids, this picks finished lines not yet saved
                            // to the ERP. For example, line A (Finish, saved), line B (Finish,
                            // unsaved) and line C (not finished) yield only B.
                            dtlIds = dtlIds ?? inv.InventoryAllocateDetailList.Where(p => p.AllocateState == AllocateState.Finish && !p.IsUploadErpSave).Select(p => p.Id).ToList();
                            // The existing ERP bill identified by inv.ErpKey is edited and saved
                            // with these lines.
                            var Rs = EditErpDirect(inv, dtlIds, ErpBatchId);
                            var result = JsonConvert.DeserializeObject<ErpResult>(Rs.ResponseStr);
                            // This call comes before the success check. It sets IsUploadErpSave
                            // itself, but only when the ERP bill lookup for Rs.ResponseCode
                            // succeeds.
                            DirectSetIsUploadSaveErp("STK_TransferDirect", Rs.ResponseCode, dtlIds);

                            // Only a successful save continues, to the submit step (3), with the
                            // same line ids.
                            if (result.Result.ResponseStatus.IsSuccess)
                            {
                                InventoryAllocateUploadErp(inv, 3, dtlIds, ErpBatchId);
                            }                            
                        }
                        else if (invSource.SourceType == SourceType.SC || invSource.SourceType == SourceType.InventoryCount || invSource.SourceType == SourceType.InventoryProfitLoss)
                        {
                            // This uses the same filter as the edit branch but always ignores the
                            // caller's dtlIds.
                            var dtlIdList = inv.InventoryAllocateDetailList.Where(p => p.AllocateState == AllocateState.Finish && !p.IsUploadErpSave).Select(p => p.Id).ToList().ToList();
                            if (dtlIdList.Any())
                            {
                                //将选中的明细批量回写'是否推送Erp'字段为“是”
                                DB.Update<InventoryAllocateDetail>().Set(TempN => TempN.IsUploadErpSave, true).Where(TempN => dtlIdList.Contains(TempN.Id)).Execute();
                            }
                            // A new direct transfer bill is created in the ERP from the selected
                            // lines.
                            var RsPush = CreateErpDirect(inv, dtlIdList, ErpBatchId);
                            var resultPush = JsonConvert.DeserializeObject<ErpResult>(RsPush.ResponseStr);
                            if (resultPush.Result.ResponseStatus.IsSuccess)
                            {
                                //根据保存返回值的单据编号(FBillNo)、单据内码(FID)回写保存在单据明细的“ERP单据编号”、“ERP单据内码”字段
                                DirectSetDtilErpNo("STK_TransferDirect", RsPush.ResponseCode, dtlIdList);

                                // Next step is submit (3).
                                InventoryAllocateUploadErp(inv, 3, dtlIdList, ErpBatchId);
                            }
                        }
                        // Failure ends the chain here without an exception.
                        break;
                    }
                //直接调拨单：单据下推
                case 1:
                    {
                        // The document is reloaded so the IsUploadErp flags filtered on below are
                        // current.
                        inv = RF.GetById<InventoryAllocate>(inv.Id);
                        // Selects finished lines of this document that are not yet flagged as
                        // pushed.
                        var dtlIdList = inv.InventoryAllocateDetailList
                                                .Where(p => p.AllocateState == AllocateState.Finish && !p.IsUploadErp)
                                                .Select(p => p.Id).ToList().ToList();
                        if (dtlIdList.Any())
                        {
                            // The lines are flagged as pushed before the push call, so a later run
                            // skips them whatever the ERP returns.
                            DB.Update<InventoryAllocateDetail>().Set(p => p.IsUploadErp, true).Where(p => dtlIdList.Contains(p.Id)).Execute();
                        }
                        //下推为直接调拨单
                        var Rs = PushDirectAllocate(inv, ErpBatchId);
                        // The ERP reply is read as JSON. Only its ResponseStatus.IsSuccess decides
                        // whether the chain continues.
                        var result = JsonConvert.DeserializeObject<ErpResult>(Rs.ResponseStr);
                        if (result.Result.ResponseStatus.IsSuccess)
                        {
                            // The ERP key returned by the push-down is stored on the document
                            // before termination runs.
                            var max = DirectSetErpkey("STK_TransferDirect", Rs.ResponseCode, inv);
                            // Termination (8) comes next, and it leads in turn to the save step
                            // (0).
                            InventoryAllocateUploadErp(inv, 8, dtlIdList, ErpBatchId);
                        }
                        break;
                    }
                //直接调拨单：单据审核
                case 2:
                    {
                        // The source type again decides how the ERP bill is identified: by
                        // internal key or by bill number.
                        var invSource = Query<InventoryAllocate>().Where(s => s.No == inv.SourceNo).FirstOrDefault();
                        // The audit targets the ERP bill recorded on the first listed detail line.
                        var dtl = RF.GetById<InventoryAllocateDetail>(dtlIds.FirstOrDefault());
                        var erpparam = new AuditParam();
                        //判断是从“调拨申请单-直接调拨单”下推过来的，还是自建的
                        if (invSource.SourceType == SourceType.InventoryAllocateCreate)
                        {
                            // Self-built documents are addressed by the bill's internal ERP key
                            // (Ids).
                            erpparam.Ids = dtl.BillErpKey;
                        }
                        else if (invSource.SourceType == SourceType.SC || invSource.SourceType == SourceType.InventoryCount || invSource.SourceType == SourceType.InventoryProfitLoss)
                        {
                            // Documents from SC, count or profit-loss sources are addressed by
                            // bill number (Numbers), read from the first matching line.
                            var Ids = getBillErpNo(dtlIds);
                            erpparam.Numbers = new List<string>() { Ids };
                        }

                        // Audit is the last step of the chain, so nothing is called after it.
                        InvUploadErpAudit("库存调拨直接调拨单审核", "STK_TransferDirect", inv.No, inv.Id, string.Join(",", dtlIds), erpparam, ErpBatchId);
                        break;
                    }
                //直接调拨单：单据提交
                case 3:
                    {
                        // As in the audit step, only the first listed line's ERP key is used.
                        var dtl = RF.GetById<InventoryAllocateDetail>(dtlIds.FirstOrDefault());
                        var param = new SubmitParam();
                        // Lookup of the source document that decides between Ids and Numbers
                        // below.
                        var invSource = Query<InventoryAllocate>().Where(s => s.No == inv.SourceNo).FirstOrDefault();
                        //判断是从“调拨申请单-直接调拨单”下推过来的，还是自建的
                        if (invSource.SourceType == SourceType.InventoryAllocateCreate)
                        {
                            param.Ids = dtl.BillErpKey;
                        }
                        else if (invSource.SourceType == SourceType.SC || invSource.SourceType == SourceType.InventoryCount || invSource.SourceType == SourceType.InventoryProfitLoss)
                        {
                            var Ids = getBillErpNo(dtlIds);
                            param.Numbers = new List<string>() { Ids };
                        }

                        // The form id and log name identify the ERP form and the log entry for
                        // this submit.
                        const string fromId = "STK_TransferDirect";
                        const string logName = "库存调拨直接调拨单提交";
                        // The log records the step name, form, document number and id, the
                        // comma-joined detail ids and the batch id.
                        var log = new UploadLog(logName, fromId, inv.No, inv.Id, string.Join(",", dtlIds), ErpBatchId);
                        // Submit is sent as ErpUploadType.Submit with the same ERP form id as save
                        // and audit.
                        var res = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(fromId, (int)ErpUploadType.Submit, log, param);
                        var result = JsonConvert.DeserializeObject<ErpResult>(res.ResponseStr);
                        if (result.Result.ResponseStatus.IsSuccess)
                        {
                            // A successful submit continues to audit (2).
                            InventoryAllocateUploadErp(inv, 2, dtlIds, ErpBatchId);
                        }
                        break;
                    }
                //调拨申请单：单据审核
                case 4:
                    {
                        // The document is reloaded before auditing its source application.
                        inv = RF.GetById<InventoryAllocate>(inv.Id);
                        var invSource = Query<InventoryAllocate>().Where(s => s.No == inv.SourceNo).FirstOrDefault();
                        var erpparam = new AuditParam();
                        //判断是从“调拨申请单-直接调拨单”下推过来的，还是自建的
                        if (invSource.SourceType == SourceType.InventoryAllocateCreate)
                        {
                            // Only self-built documents set Ids, from SourceKey. For other source
                            // types the AuditParam is sent with neither Ids nor Numbers set.
                            erpparam.Ids = inv.SourceKey;
                        }
                        // This audits the transfer application form, STK_TRANSFERAPPLY, not the
                        // direct transfer.
                        var Rs = this.InvUploadErpAudit("库存调拨申请单审核", "STK_TRANSFERAPPLY", inv.No, inv.Id, string.Join(",", dtlIds), erpparam, ErpBatchId);
                        var result = JsonConvert.DeserializeObject<ErpResult>(Rs.ResponseStr);
                        if (result.Result.ResponseStatus.IsSuccess)
                        {
                            // A successful audit continues to push-down (1).
                            InventoryAllocateUploadErp(inv, 1, dtlIds, ErpBatchId);
                        }
                        break;
                    }
                //调拨申请单：业务终止
                case 8: //业务终止
                    {
                        // Termination acts on the transfer application form.
                        const string fromId = "STK_TRANSFERAPPLY";
                        // inv2 is the source application, whose requirement lines may be
                        // terminated.
                        var inv2 = Query<InventoryAllocate>().Where(s => s.No == inv.SourceNo).FirstOrDefault();
                        // Only this document's lines listed in dtlIds are considered.
                        var details = inv.InventoryAllocateDetailList.Where(s => dtlIds.Contains(s.Id));
                        // The item codes limit which application requirements can be terminated.
                        var itemCodes = details.Select(s => s.ItemCode).Distinct().ToList();
                        var requ = new List<Requirement>();
                        foreach (var detail in details)
                        {
                            // Lines without a SourceKey cannot match a requirement and are
                            // skipped.
                            if (detail != null && !string.IsNullOrWhiteSpace(detail.SourceKey))
                            {
                                // Only requirements in Confirm state with the same SourceKey are
                                // counted.
                                var requirement = Query<Requirement>().Where(s => s.SourceKey == detail.SourceKey && s.AllocateState == AllocateState.Confirm).FirstOrDefault();
                                if (requirement != null)
                                {
                                    requ.Add(requirement);
                                }
                            }
                        }
                        // The requ.Count == 0 condition is the same for every row, so one matched
                        // confirmed requirement empties the selection. Otherwise the selection
                        // keeps uncancelled requirements for these items that have CancelQty > 0.
                        // For example, item X with CancelQty 5, not cancelled and no confirmed
                        // match, is selected.
                        var deliv = inv2.RequirementList.Where(p =>
                          p.CancelQty > 0 &&
                                        itemCodes.Contains(p.ItemCode) &&
                                        !p.IsCancel &&
                                        requ.Count == 0);
                        // Requirements are grouped by SourceKey only to format the log's id list.
                        var keyDeliv = deliv.GroupBy(s => s.SourceKey).ToDictionary(s => s.Key, p => p.ToList());
                        // deliv is a deferred query, so Count, Select and ForEach each run it
                        // again.
                        if (deliv.Count() > 0)
                        {
                            var infoes = new List<PKEntryId>();
                            // One PKEntryId carries the application's ERP key and the comma-joined
                            // distinct entry keys to terminate.
                            infoes.Add(new PKEntryId()
                            {
                                Id = inv2.SourceKey,
                                EntryIds = string.Join(",", deliv.Select(p => p.SourceKey).Distinct())
                            });

                            // The TerminationParam wraps the entry list together with the
                            // application's ERP key.
                            var param = new TerminationParam(infoes, null, inv2.SourceKey);
                            var dtlIdList = new List<string>();
                            // Each group's requirement ids are joined with commas, and groups are
                            // joined with ';' in the log. For example, two groups give "1,2;3".
                            keyDeliv.ForEach(p => dtlIdList.Add(string.Join(",", p.Value.Select(s => s.Id))));
                            var log = new UploadLog("调拨申请单业务终止", fromId, inv.No, inv.Id, string.Join(";", dtlIdList), ErpBatchId);
                            // Each selected requirement is marked cancelled, one update per row,
                            // before the ERP call.
                            deliv.ForEach(q => DB.Update<Requirement>().Set(p => p.IsCancel, true).Where(p => p.Id == q.Id).Execute());
                            // Termination is sent as ErpUploadType.Delete.
                            var res = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(fromId, (int)ErpUploadType.Delete, log, param);
                            var result = JsonConvert.DeserializeObject<ErpResult>(res.ResponseStr);
                            if (result.Result.ResponseStatus.IsSuccess)
                            {
                                // A successful termination continues to the save step (0).
                                InventoryAllocateUploadErp(inv, 0, dtlIds, ErpBatchId);
                            }
                        }
                        else
                        {
                            // With nothing to terminate, the chain still continues to the save
                            // step (0).
                            InventoryAllocateUploadErp(inv, 0, dtlIds, ErpBatchId);
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// The created bill is fetched from the ERP using ResponseCode. The first result's FBillNo
        /// and FID are then written to every listed line, so all these lines share one ERP bill.
        /// </summary>
        private void DirectSetDtilErpNo(string fromId, string ResponseCode, List<double> dtlIds)
        {
            //回写ERP到调拨单
            var results = AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes(fromId, ResponseCode, new DirectRes());
            // If the lookup fails, nothing is written and later steps find no bill number.
            if (results.IsSuccess)
            {
                var directRes = results.Result as List<DirectRes>;
                // All line updates run in one transaction scope, which is completed only after the
                // loop.
                using (var qp = DbAccesserFactory.TransactionScope())
                {
                    var erpKeys = new List<string>();
                    foreach (var id in dtlIds)
                    {
                        DB.Update<InventoryAllocateDetail>()
                            .Set(Temp => Temp.BillErpNo, directRes.First().FBillNo)
                            .Set(Temp => Temp.BillErpKey, directRes.First().FID)
                            .Where(TempN => TempN.Id == id).Execute();
                    }

                    qp.Complete();
                }
            }
        }

        /// <summary>
        /// Sets IsUploadErp on each listed line, one update per id, within one transaction scope.
        /// </summary>
        private void DirectSetIsUpload(string fromId, string ResponseCode, List<double> dtlIdList)
        {
            using (var qp = DbAccesserFactory.TransactionScope())
            {
                foreach (var id in dtlIdList)
                {
                    DB.Update<InventoryAllocateDetail>().Set(TempN => TempN.IsUploadErp, true).Where(TempN => TempN.Id == id).Execute();
                }

                // Completing the scope after the loop makes the flag updates one unit.
                qp.Complete();
            }
        }

        //更新调拨单明细是否推送Erp已保存
        public virtual void DirectSetIsUploadSaveErp(string fromId, string ResponseCode, List<double> dtlIds)
        {
            //回写ERP到调拨单
            var results = AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes(fromId, ResponseCode, new DirectRes());
            // The lines are flagged as saved only if the ERP bill lookup succeeds.
            if (results.IsSuccess)
            {
                var directRes = results.Result as List<DirectRes>;
                // The per-line flag updates share one transaction scope.
                using (var qp = DbAccesserFactory.TransactionScope())
                {
                    foreach (var id in dtlIds)
                    {
                        DB.Update<InventoryAllocateDetail>().Set(TempN => TempN.IsUploadErpSave, true).Where(TempN => TempN.Id == id).Execute();
                    }
                    qp.Complete();
                }
            }
        }

        /// <summary>
        /// Returns the ERP bill number of the first detail among dtlIds, or an empty string when
        /// that number is null. Lines that belong to different bills still yield only one number.
        /// </summary>
        public virtual string getBillErpNo(List<double> dtlIds)
        {
            //取出关联源单编号
            var dtl = DB.Query<InventoryAllocateDetail>()
                .Where(TempN => dtlIds.Contains(TempN.Id))
                .Select(TempN => TempN.BillErpNo).FirstOrDefault();
            var Ids = dtl.BillErpNo?.ToString() ?? string.Empty;
            return Ids;
        }

        /// <summary>
        /// Lines are grouped by ErpKey, and each group becomes one entry of the edited ERP bill.
        /// Serial numbers for the whole document are loaded once and indexed by detail id.
        /// </summary>
        private ErpUpLoadResult EditErpDirect(InventoryAllocate inv, List<double> dtlIds, double? ErpBatchId = null)
        {
            const string fromId = "STK_TransferDirect";
            var details = inv.InventoryAllocateDetailList.Where(s => dtlIds.Contains(s.Id));
            // For example, two lines with ErpKey E1 and AssignQty 3 and 2 become one entry with
            // quantity 5.
            var detailDic = details.GroupBy(s => s.ErpKey).ToDictionary(s => s.Key, p => p.ToList());
            var snDic = Query<InventoryAllocateSn>().Where(s => s.InventoryAllocateId == inv.Id).ToList().GroupBy(p => p.InventoryAllocateDetailId).ToDictionary(s => s.Key, p => p.ToList());
            var param = EditDirectUpLoadParam(inv, detailDic, snDic);
            // The log lists the ids of the detail lines actually found on the document, not the
            // raw dtlIds.
            var log = new UploadLog("库存调拨直接调拨单修改保存", fromId, inv.No, inv.Id, string.Join(",", details.Select(TempN => TempN.Id)), ErpBatchId);
            // Edits are sent as ErpUploadType.Save against the existing bill id.
            return AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(fromId, (int)ErpUploadType.Save, log, param);
        }
        /// <summary>
        /// 直接调拨单单据保存参数
        /// </summary>
        /// <param name="inv"></param>
        /// <returns></returns>
        public virtual UpLoadParam<EditDirectParam> EditDirectUpLoadParam(InventoryAllocate inv, Dictionary<string, List<InventoryAllocateDetail>> dtlDic, Dictionary<double, List<InventoryAllocateSn>> snDic, string erpKey = null)
        {
            // FID uses erpKey when it is not empty, and falls back to the document's ErpKey
            // otherwise.
            var editParam = new EditDirectParam();

            var details = new List<EditDirectDetail>();
            editParam.FID = erpKey.IsNotEmpty() ? erpKey : inv.ErpKey;
            foreach (var temp in dtlDic)
            {
                // The group's first line supplies item, lot and warehouses. Only the quantity is
                // summed across the group.
                var dtl = temp.Value.First();
                // FEntryID is the ERP entry key that all lines in the group share.
                var detail = new EditDirectDetail
                {
                    FEntryID = temp.Key,
                    FMaterialId = new Number() { FNumber = dtl.Item.Code },
                    FQty = temp.Value.Sum(s => s.AssignQty),
                    FLot = new Number() { FNumber = dtl.Lot?.LotAtt04 },// 批次-传批次号后要求必须配置“BOMID”字段的值  
                    FSrcStockId = new Number() { FNumber = dtl.SourceErpWarehouse?.Code },// 源仓库-编码
                    FDestStockId = new Number() { FNumber = dtl.ToErpWarehouse?.Code },// 目标仓库-编码
                };
                // The BOM id is sent only when the lot's LotAtt08 holds a value, as the lot
                // comment above requires.
                if (!string.IsNullOrEmpty(dtl.Lot?.LotAtt08)) // 所需传入的批次号--否则直接调拨单数据流传入错误
                {
                    detail.FBomId = new Number() { FNumber = dtl.Lot?.LotAtt08 };
                }
                // Production and expiry dates are sent only for items whose stock data has a shelf
                // life.
                var itemstockdata = Query<ItemStockData>().Where(p => p.ItemId == dtl.ItemId).FirstOrDefault();
                if (itemstockdata != null && itemstockdata.ShelfLife != null)
                {
                    // With no lot, both dates stay null.
                    detail.FProduceDate = dtl.Lot?.LotAtt01.ToString();  // 生产日期 
                    detail.FExpiryDate = dtl.Lot?.LotAtt02.ToString();     // 到期日期
                }
                var serialList = new List<BaseSerialSubEntity>();
                // Serial numbers are sent only for SN-managed items, and only those recorded
                // against the group's first line Id.
                if (CheckItemIsSnManage(dtl.ItemId) && snDic.TryGetValue(dtl.Id, out List<InventoryAllocateSn> snList))
                {
                    foreach (var sn in snList)
                    {
                        var serial = new BaseSerialSubEntity
                        {
                            FSerialNo = sn.SN,
                        };
                        serialList.Add(serial);
                    }
                }
                // Entries without serials get an empty list, not null.
                detail.FSerialSubEntity = serialList;
                details.Add(detail);
            }
            editParam.FBillEntry = details;

            // The edit parameter is wrapped in UpLoadParam so it can be passed to ErpUpload.
            var upParam = new UpLoadParam<EditDirectParam>(editParam);
            return upParam;
        }
        /// <summary>
        /// Creation passes the line list ungrouped, together with the same per-detail serial
        /// dictionary, to CreateDirectUpLoadParam.
        /// </summary>
        private ErpUpLoadResult CreateErpDirect(InventoryAllocate inv, List<double> dtlIds, double? ErpBatchId = null)
        {
            const string fromId = "STK_TransferDirect";
            var details = inv.InventoryAllocateDetailList.Where(s => dtlIds.Contains(s.Id)).ToList();
            var snDic = Query<InventoryAllocateSn>().Where(s => s.InventoryAllocateId == inv.Id).ToList().GroupBy(p => p.InventoryAllocateDetailId).ToDictionary(s => s.Key, p => p.ToList());
            var param = CreateDirectUpLoadParam(inv, details, snDic);

            // The log lists the ids of the lines included in the creation.
            var log = new UploadLog("库存调拨直接调拨单创建保存", fromId, inv.No, inv.Id, string.Join(",", details.Select(TempN => TempN.Id)), ErpBatchId);
            // Creation uses the same Save type as editing. The parameter shape is what tells them
            // apart.
            return AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(fromId, (int)ErpUploadType.Save, log, param);
        }
        /// <summary>
        /// 手动推送ERP--免虚调直接调拨单下推,审批
        /// </summary>
        /// <param name="inv"></param>
        /// <param name="cloudType"></param>
        /// <returns></returns>
        public virtual void ExtinterFaceDirectInvUploadErp(InventoryAllocate inv, int cloudType, List<double> dtlIds, double? ErpBatchId = null)
        {
            // This is the per-detail chain: 1 pushes down, then 0 edits and saves, 3 submits and 2
            // audits. Case 8 terminates only and continues no further.
            switch (cloudType)
            {
                // 免虚调-第一步：库存调拨直接调拨单  单据修改保存
                case 0:
                    // The document is reloaded before its given lines are edited in the ERP bills.
                    inv = RF.GetById<InventoryAllocate>(inv.Id);
                    // Edits the ERP bills of exactly the given lines.
                    var Rs = AppointDtlEditErpDirect(inv, dtlIds, ErpBatchId);
                    var result = JsonConvert.DeserializeObject<ErpResult>(Rs.ResponseStr);
                    // A successful edit continues to submit (3).
                    if (result.Result.ResponseStatus.IsSuccess)
                    {
                        // 第二步：直接调拨单提交
                        ExtinterFaceDirectInvUploadErp(inv, 3, dtlIds, ErpBatchId);
                    }
                    break;
                //下推成直接调拨单
                case 1:
                    // The lock key includes AppRuntime.InvOrg, so push-downs for one inventory org
                    // run one at a time, while different orgs can run in parallel.
                    var cpIdent = $"库存调拨申请单按明细下推直接调拨单{AppRuntime.InvOrg}!";
                    using (SyncLocker.Lock(cpIdent))
                    {
                        inv = RF.GetById<InventoryAllocate>(inv.Id);
                        // The caller's dtlIds are replaced by this document's finished lines not
                        // yet flagged as pushed, read while the lock is held.
                        dtlIds = Query<InventoryAllocateDetail>()
                                                .Where(p => p.AllocateState == AllocateState.Finish && p.IsUploadErp != true && p.InventoryAllocateId == inv.Id)
                                                .Select(p => p.Id).ToList().ToList();
                        // If no line qualifies, nothing is pushed and the chain stops.
                        if (dtlIds != null && dtlIds.Count() > 0)
                        {
                            var RsDetail = AppointDtlPushDirectAllocate(inv, dtlIds, ErpBatchId);
                            // The lines are flagged as pushed after the call, whatever the ERP
                            // result, so a retry does not select them.
                            DB.Update<InventoryAllocateDetail>().Set(p => p.IsUploadErp, true).Where(p => dtlIds.Contains(p.Id)).Execute();
                            var resultDetail = JsonConvert.DeserializeObject<ErpResult>(RsDetail.ResponseStr);
                            if (resultDetail.Result.ResponseStatus.IsSuccess)
                            {
                                // The ERP keys from the push-down are written per line. The submit
                                // and audit steps group lines by those keys.
                                var estKey = AppointDtlDirectSetErpkey("STK_TransferDirect", RsDetail.ResponseCode, inv, dtlIds);
                                // The next step edits exactly these lines.
                                ExtinterFaceDirectInvUploadErp(inv, 0, dtlIds, ErpBatchId);  // 推送针对是按明细下推所以是dtlids的所有明细
                            }
                        }
                    }
                    break;
                //直接调拨单：单据审核
                case 2:
                    inv = RF.GetById<InventoryAllocate>(inv.Id);
                    // The listed lines are taken from the reloaded document.
                    var detailList = inv.InventoryAllocateDetailList.Where(p => dtlIds.Contains(p.Id));
                    var estgroup = detailList.GroupBy(p => p.BillErpKey);
                    var erpparam = new AuditParam();
                    // Distinct BillErpKeys are joined, so one audit covers every bill. For
                    // example, keys K1, K1 and K2 give "K1,K2".
                    erpparam.Ids = string.Join(",", estgroup.Select(p => p.Key));
                    var ids = string.Join(",", dtlIds);
                    // Audit ends this chain.
                    InvUploadErpAudit("库存调拨直接调拨单审核", "STK_TransferDirect", inv.No, inv.Id, ids, erpparam, ErpBatchId);
                    break;
                //直接调拨单：单据提交
                case 3:
                    inv = RF.GetById<InventoryAllocate>(inv.Id);
                    // The submit step selects lines and builds Ids the same way as the audit step.
                    var detailListSubmit = inv.InventoryAllocateDetailList.Where(p => dtlIds.Contains(p.Id));
                    var estgroupSubmit = detailListSubmit.GroupBy(p => p.BillErpKey);
                    var erpparamSubmit = new SubmitParam();
                    // The joined distinct bill keys let one submit call cover all bills of the
                    // lines.
                    erpparamSubmit.Ids = string.Join(",", estgroupSubmit.Select(p => p.Key));
                    const string fromId = "STK_TransferDirect";
                    const string logName = "库存调拨直接调拨单按明细提交";
                    var log = new UploadLog(logName, fromId, inv.No, inv.Id, string.Join(",", dtlIds), ErpBatchId);
                    // This submit is sent like the whole-document submit in the other method.
                    var res = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(fromId, (int)ErpUploadType.Submit, log, erpparamSubmit);
                    var resultSubmit = JsonConvert.DeserializeObject<ErpResult>(res.ResponseStr);
                    if (resultSubmit.Result.ResponseStatus.IsSuccess)
                    {
                        // A successful submit continues to audit (2).
                        ExtinterFaceDirectInvUploadErp(inv, 2, dtlIds, ErpBatchId);
                    }
                    break;
                //调拨申请单：业务终止
                case 8:
                    {
                        const string fromId1 = "STK_TRANSFERAPPLY";
                        // Unlike the other method's termination, every requirement of this
                        // document with CancelQty > 0 is chosen. There is no item or IsCancel
                        // filter, and IsCancel is not set afterwards.
                        var deliv = inv.RequirementList.Where(p =>
                          p.CancelQty > 0
                          );
                        var keyDeliv = deliv.GroupBy(s => s.SourceKey).ToDictionary(s => s.Key, p => p.ToList());
                        if (deliv.Count() > 0)
                        {
                            var infoes = new List<PKEntryId>();
                            infoes.Add(new PKEntryId()
                            {
                                Id = inv.SourceKey,
                                EntryIds = string.Join(",", deliv.Select(p => p.SourceKey).Distinct())
                            });

                            // The application is identified by this document's own SourceKey.
                            var param = new TerminationParam(infoes, null, inv.SourceKey);
                            var dtlIdList = new List<string>();
                            // Requirement ids are grouped per SourceKey for the log, in the same
                            // format as the other termination.
                            keyDeliv.ForEach(p => dtlIdList.Add(string.Join(",", p.Value.Select(s => s.Id))));
                            var log1 = new UploadLog("调拨申请单业务终止", fromId1, inv.No, inv.Id, string.Join(";", dtlIdList), ErpBatchId);
                            // The termination reply is not checked, and the chain stops here.
                            var res1 = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(fromId1, (int)ErpUploadType.Delete, log1, param);
                        }
                        break;
                    }
            }
        }
        #endregion
    }
}
