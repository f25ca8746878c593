/*
 * Uploads a received ASN to the ERP system through IErpUpload, choosing the ERP calls by the ASN's
 * order type. For outsourced material returns, it saves one ERP entry per source line for the
 * details in Grounding state, then sets the ERP bill number on the ASN and audits it. For
 * transfers, it audits a direct transfer bill, or runs a chain for transfer applications: audit
 * the application, push its lines into a direct transfer bill, copy the new ERP keys back onto the
 * details, then edit-save, submit and audit each resulting bill. Each step runs only if the
 * previous ERP response parses as a success, and AsnDetail flags record how far each detail got.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Receipt.Data;
using CYVIVO.Data;
using ShippingOrderParams = CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;

namespace CYVIVO.WMS.Receipt
{
    //ASN单据上传业务
    public partial class AsnUploadController : DomainController
    {
        #region 对外接口

        /// <summary>
        /// Stores the ASN's inventory transactions in the interface tables first, then uploads
        /// using the batch id that call returns, so the upload logs can be tied to that batch.
        /// </summary>
        public virtual void AsnUploadErpToInf(Asn asn, int cloudType = 0 )
        {
            var batchId = Resolve<IErpUpload>().SaveUploadInvTransactionsToInf(asn.No);
            AsnUploadErp(asn,cloudType, batchId);
        }
        //Asn上传ERP逻辑
        public virtual void AsnUploadErp(Asn asn, int cloudType = 0, double? ErpBatchId = null)
        {
            // Only outsourced returns and direct transfers are handled; any other order type falls
            // through the switch and sends nothing.
            switch (asn.OrderType)
            {
                //委外退料单
                case Core.Enums.OrderType.OsReturned:
                    {
                        string formId = "SUB_RETURNMTRL";
                        string logName = "委外退料单保存";
                        // Only details in Grounding state go into the save, but the log below
                        // records the ids of every detail on the ASN.
                        var dtlList = asn.AsnDetailList.Where(s => s.AsnState == AsnState.Grounding).ToList();
                        // Serial numbers for the whole ASN, keyed by detail id; details without
                        // serials have no key, and the save builder skips them.
                        var snDic = Resolve<AsnService>().GetAsnSnByAsnId(asn.Id).GroupBy(p => p.AsnDetailId).ToDictionary(s => s.Key, p => p.ToList());
                        if (dtlList.Any())
                        {
                            var uploadLog = new UploadLog(logName, formId, asn.No, asn.Id, string.Join(",", asn.AsnDetailList.Select(TempN => TempN.Id)),ErpBatchId);
                            var saveParam = CreateReturnMaterialAsnSaveParam(asn, dtlList, snDic);
                            var result = Resolve<IErpUpload>().ErpUpload(formId, 0, uploadLog, saveParam);
                            var erpRes = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                            // The response body is read as ErpResult; the bill is audited only
                            // when the ERP reports the save as a success.
                            if (erpRes.Result.ResponseStatus.IsSuccess)
                            {
                                // Without a source key there is no ERP bill id to audit, so the
                                // method stops after a successful save and sets no ERP number.
                                if (asn.SourceKey.IsNullOrWhiteSpace())
                                {
                                    return;
                                }
                                var auditParam = new AuditParam
                                {
                                    Ids = asn.SourceKey
                                };
                                // Looks up the saved bill by the response code and writes its ERP
                                // bill number onto the ASN before the audit is sent.
                                SetAsnErpNo(asn,result.ResponseCode,"SUB_RETURNMTRL");
                                AsnUploadErpAudit("委外退料单审核", formId, asn.No, asn.Id, string.Join(",", asn.AsnDetailList.Select(TempN => TempN.Id)), auditParam, ErpBatchId);
                            }
                        }
                    }
                    break;
                case Core.Enums.OrderType.DiretTransfer:
                    {
                        // Only ASNs sent down by the ERP are uploaded back; an ASN from any other
                        // source returns here.
                        if(asn.AsnSource != AsnSource.ErpWay) return;
                        
                        //Asn直接调拨单
                        //ERP下发的直接调拨单，上传审核。转储上传申请单
                        if (asn.Transaction.Name == "直接调拨单" && asn.AsnState == AsnState.Grounding)
                        {
                            var auditParam = new AuditParam
                            {
                                Ids = asn.SourceKey
                            };
                            // The source key is the ERP id of the direct transfer bill, so
                            // auditing it is the whole upload for this case.
                            AsnUploadErpAudit("直接调拨单审核", "STK_TransferDirect", asn.No, asn.Id, string.Join(",", asn.AsnDetailList.Select(TempN => TempN.Id)), auditParam,ErpBatchId);
                        }
                        else if (asn.Transaction.Name == "调拨申请单")
                        {
                            // The caller's cloudType picks the step in the transfer-application
                            // chain; the default 0 starts at edit-save, not at the audit.
                            UploadAllocateAsn(cloudType, asn,ErpBatchId);
                        }
                    }
                    break;
            }
        }

        //组装委外退料单上传参数
        public virtual UpLoadParam<ReturnMaterialAsnSaveParam> CreateReturnMaterialAsnSaveParam(Asn asn, List<AsnDetail> dtlList, Dictionary<double, List<AsnSn>> snDic)
        {
            var saveParam = new ReturnMaterialAsnSaveParam();
            // Groups details by their ERP source entry, so several ASN details received against
            // one ERP line become a single save entry.
            var groupingDic = dtlList.GroupBy(TempN => TempN.SourceKey).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
            saveParam.FID = asn.SourceKey;
            foreach (var dtlPair in groupingDic)
            {
                var oneDtl = dtlPair.Value.FirstOrDefault();
                var temp = new ReturnMaterialAsnSaveDtl();
                temp.FEntryID = oneDtl.SourceKey;
                // Sums the actual quantities in the group. For example, two details with SourceKey
                // "55" and ActualQty 3 and 2 give one entry with FQty 5; nulls are skipped, and an
                // all-null group gives 0.
                temp.FQty = dtlPair.Value.Sum(p => p.ActualQty).GetValueOrDefault();
                // Lot, warehouse and BOM come from the first detail of the group, so details under
                // one source entry are expected to share them.
                temp.FLOT = new Number { FNumber = oneDtl.LotAtt04 };
                temp.FSTOCKID = new Number { FNumber = oneDtl.ToErpWarehouseCode?? "" };
                temp.FBomId = new Number { FNumber = oneDtl.LotAtt08 };

                var list = new List<BaseSerialSubEntity>();
                foreach (var dtl in dtlPair.Value)
                {
                    // Serials go on the entry only when the item has serial-number management
                    // enabled, even if AsnSn rows exist for the detail.
                    if (CheckItemIsSnManage(dtl.ItemId))
                    {
                        if (snDic.TryGetValue(dtl.Id, out List<AsnSn> snList))
                        {
                            foreach (var sn in snList)
                            {
                                var baseSerialSub = new BaseSerialSubEntity { FSerialNo = sn.SN };
                                list.Add(baseSerialSub);
                            }
                        }
                    }
                }
                temp.FSerialSubEntity = list;
                
                saveParam.FEntity.Add(temp);
            }
            // IsDeleteEntry is sent as "true" along with the save.
            var uploadParam = new UpLoadParam<ReturnMaterialAsnSaveParam>(saveParam)
            {
                IsDeleteEntry = "true"
            }; ;
           
            return uploadParam;
        }


        public virtual ErpUpLoadResult AsnUploadErpAudit(string logName, string fromId, string no, double billId, string detailIds, AuditParam auditParam, double? ErpBatchId = null)
        {
            var uploadLog = new UploadLog(logName, fromId, no,billId, detailIds, ErpBatchId);
            // Operation code 2 is the one used by every audit call in this controller.
            return Resolve<IErpUpload>().ErpUpload(fromId, 2, uploadLog, auditParam);
        }

        #region 转储(调拨申请单)
        public virtual PushParam CreateDetailPushParam(string toId, Dictionary<string, List<AsnDetail>> dtlDic)
        {
            // EntryIds lists the distinct source entry ids being pushed, joined by commas.
            var pushParam = new PushParam(toId)
            {
                EntryIds = string.Join(",", dtlDic.Select(TempN => TempN.Key)),
                IsEnableDefaultRule = "true",
                IsDraftWhenSaveFail = "true"
            };
            var customParams = new Dictionary<string, string>();
            foreach (var dtlPair in dtlDic)
            {
                // Each source entry maps to its detail count minus one. For example, three ASN
                // details under entry "101" add the pair "101" → "2".
                customParams.Add(dtlPair.Key, (dtlPair.Value.Count - 1).ToString());
            }
            pushParam.CustomParams = customParams;
            return pushParam;
        }
        #endregion
        #region 直接调拨(ASN直接调拨单)
        private ErpUpLoadResult SubmitDirectAllocate(Asn asn, SubmitParam submitParam,double? ErpBatchId = null)
        {
            // Submits the whole ASN as one direct transfer bill, with operation code 3, and logs
            // every detail id.
            var formId = "STK_TransferDirect";
            var logName = "ASN直接调拨单提交";
            var entryIds = string.Join(",", asn.AsnDetailList.Select(TempN => TempN.Id));
            var log = new UploadLog(logName,formId, asn.No,asn.Id, entryIds, ErpBatchId);
            var result = Resolve<IErpUpload>().ErpUpload(formId, 3, log, submitParam);
            return result;
        }
        public virtual Dictionary<double, string> DirectSetErpkey(string fromId, string ResponseCode, Asn asn, Dictionary<string, List<AsnDetail>> dtlDic)
        {
            // Fetches the rows of the direct transfer bill created by the push, using the response
            // code that push returned.
            var result1 = Resolve<IErpUpload>().GetReceiveBillRes(fromId, ResponseCode, new ShippingOrderParams.DirectRes());
            if (result1.IsSuccess)
            {
                var ErpData = result1.Result as List<ShippingOrderParams.DirectRes>;
                using (var tran = DbAccesserFactory.TransactionScope())
                {
                    foreach (var dtlPair in dtlDic)
                    {
                        // Each ERP row carries the id of the source entry it was pushed from; the
                        // rows linked to this source entry are paired with the ASN details by
                        // position.
                        var list = ErpData.Where(TempN => TempN.FBillEntry_Link_FSId == dtlPair.Key).ToList();
                        for (var i = 0; i < dtlPair.Value.Count; i++)
                        {
                            // The key is set on the in-memory detail as well as in the database,
                            // so code that uses this same ASN object sees the new ErpKey without
                            // reloading.
                            dtlPair.Value[i].ErpKey = list[i].FBillEntry_Fentryid;
                            // Also stores the ERP bill id (the response code) and bill number,
                            // which the edit-save step later uses to group details by bill.
                            DB.Update<AsnDetail>().Set(p => p.ErpKey, list[i].FBillEntry_Fentryid)
                                .Set(p => p.ErpBillKey, ResponseCode)
                                .Set(p => p.ErpBillNo, list[i].FBillNo)
                                .Where(p => p.Id == dtlPair.Value[i].Id).Execute();
                        }
                    }
                    // All detail updates commit together; if the query above failed, nothing is
                    // written.
                    tran.Complete();
                }
            }
            // Built from every detail on the ASN, so details outside dtlDic keep whatever ErpKey
            // they already had.
            var erpKeyDic = asn.AsnDetailList.ToDictionary(TempN => TempN.Id, TempN => TempN.ErpKey);
            return erpKeyDic;
        }
        public virtual UpLoadParam<EditDirectParam> EditDirectUpLoadParam(Asn asn,List<AsnDetail> dtlList,string erpKey, Dictionary<double, List<AsnSn>> snDic)
        {
            var editParam = new EditDirectParam();
            var dtls = new List<EditDirectDetail>();
            // erpKey is the id of the ERP bill being edited, and each entry is addressed by the
            // detail's own ErpKey.
            editParam.FID = erpKey;
            foreach (var dtl in dtlList)
            {
                var temp = new EditDirectDetail
                {
                    FEntryID = dtl.ErpKey,
                    FMaterialId = new Number { FNumber = dtl.Item.Code},
                    FQty = dtl.GroundingQty,
                    FLot = new Number { FNumber = dtl.LotAtt04 },
                    FSrcStockId = new Number { FNumber = dtl.SourceErpWarehouse?.Code },
                    FDestStockId = new Number { FNumber = dtl.ToErpWarehouse?.Code },
                    FBomId = new Number { FNumber = dtl.LotAtt08 }
                };
                var list = new List<BaseSerialSubEntity>();
                if (CheckItemIsSnManage(dtl.ItemId))
                {
                    if (snDic.TryGetValue(dtl.Id, out List<AsnSn> snList))
                    {
                        foreach (var sn in snList)
                        {
                            var baseSerialSub = new BaseSerialSubEntity { FSerialNo = sn.SN };
                            list.Add(baseSerialSub);
                        }
                    }
                }
                temp.FSerialSubEntity = list;
                dtls.Add(temp);
            }
            editParam.FBillEntry = dtls;
            var uploadParam = new UpLoadParam<EditDirectParam>(editParam);
            return uploadParam;
        }
        /// <summary>
        /// 直接调拨
        /// </summary>
        /// <param name="cloudType">上传类型, 0.修改保存并提交 1.转储 4.审核</param>
        /// <param name="asn"></param>
        public virtual void UploadAllocateAsn(int cloudType, Asn asn, double? ErpBatchId = null)
        {
            // Runs the transfer-application chain: 4 audits the application and then runs 1; 1
            // pushes it into direct transfer bills and then runs 0; 0 edit-saves each bill and
            // then submits and audits it.
            switch (cloudType)
            {
                case 0:
                    var formId = "STK_TransferDirect";
                    // Reloads the ASN because the push step writes IsUploadErp only to the
                    // database, and the filter below depends on that flag.
                    asn = RF.GetById<Asn>(asn.Id);
                    // Picks details that were already pushed, not yet edit-saved, have a direct
                    // transfer entry key and are in Grounding state.
                    var dtlList = asn.AsnDetailList.Where(s => s.IsUploadErp && !s.IsUploadErpSave && s.ErpKey != null && s.AsnState == AsnState.Grounding);
                    if (dtlList.Count() > 0)
                    {
                        // One edit-save is sent per ERP bill, keyed by the bill id stored by
                        // DirectSetErpkey.
                        var dic = dtlList.GroupBy(p => p.ErpBillKey).ToDictionary(p => p.Key, s => s.ToList());
                        var snDic = Resolve<AsnService>().GetAsnSnByAsnId(asn.Id).GroupBy(p => p.AsnDetailId).ToDictionary(s => s.Key, p => p.ToList());
                        foreach (var dtlPair in dic)
                        {
                            var getDic = dtlList.GroupBy(s => s.ErpKey).ToDictionary(s => s.Key, p => p.ToList());
                            var editParam = EditDirectUpLoadParam(asn, dtlPair.Value, dtlPair.Key, snDic);
                            var log = new UploadLog("ASN直接调拨单修改保存", formId, asn.No,asn.Id, string.Join(",", dtlList.Select(TempN => TempN.Id)), ErpBatchId);
                            var result = Resolve<IErpUpload>().ErpUpload(formId, 0, log, editParam);
                            var ids = dtlPair.Value.Select(s => s.Id).ToList();
                            // The saved flag is written before the response is parsed, so these
                            // details drop out of the case-0 filter whatever the ERP answered.
                            DB.Update<AsnDetail>().Set(p => p.IsUploadErpSave, true).Where(p => ids.Contains(p.Id)).Execute();
                            var erpRes = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                            if (erpRes.Result.ResponseStatus.IsSuccess)
                            {
                                // Submit and audit are sent only for the bill whose edit-save
                                // succeeded; other bills in the loop are not affected.
                                SubmitAllocateAsn(asn.Id, dtlPair.Key);
                            }
                        }
                    }
                    break;
                case 1:
                    var transferFormId = "STK_TRANSFERAPPLY";
                    // Only details never pushed to the ERP are picked, so a repeated call does not
                    // push the same lines twice.
                    var transferDtlList = asn.AsnDetailList.Where(s => !s.IsUploadErp && s.AsnState == AsnState.Grounding);
                    if (transferDtlList.Count() > 0)
                    {
                        var dic = transferDtlList.GroupBy(s => s.SourceKey).ToDictionary(s => s.Key, p => p.ToList());
                        var pushParam = CreateDetailPushParam("STK_TransferDirect", dic);
                        var dtlIdList = new List<string>();
                        // Detail ids are joined with commas within each source entry and with
                        // semicolons between entries for the log.
                        dic.ForEach(p => dtlIdList.Add(string.Join(",", p.Value.Select(s => s.Id))));
                        var log = new UploadLog("ASN调拨申请单下推直接调拨单", transferFormId, asn.No,asn.Id, string.Join(";", dtlIdList), ErpBatchId);
                        var result = Resolve<IErpUpload>().ErpUpload(transferFormId, 1, log, pushParam);
                        var ids = transferDtlList.Select(s => s.Id).ToList();
                        // Marks the details as pushed right after the request, before the response
                        // is checked.
                        DB.Update<AsnDetail>().Set(p => p.IsUploadErp, true).Where(p => ids.Contains(p.Id)).Execute();
                        var erpRes = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                        if (erpRes.Result.ResponseStatus.IsSuccess)
                        {
                            // The returned key map is not needed here, because the keys are
                            // already set on this ASN's in-memory details.
                            DirectSetErpkey("STK_TransferDirect", result.ResponseCode, asn, dic);
                            // Continues straight to the edit-save step for the newly created
                            // bills.
                            UploadAllocateAsn(0, asn, ErpBatchId);
                        }
                    }
                    break;
                case 4:
                    // The application itself is audited by its source key before anything is
                    // pushed from it.
                    var auditParam = new AuditParam
                    {
                        Ids = asn.SourceKey
                    };
                    var detailIds = string.Join(",", asn.AsnDetailList.Select(TempN => TempN.Id));
                    var auditResult = AsnUploadErpAudit("ASN调拨单申请单审核", "STK_TRANSFERAPPLY", asn.No, asn.Id, detailIds, auditParam);
                    var auditErpRes = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(auditResult.ResponseStr);
                    if (auditErpRes.Result.ResponseStatus.IsSuccess)
                    {
                        UploadAllocateAsn(1, asn);
                    }
                    break;
            }
        }
        public virtual void SubmitAllocateAsn(double id, string erpKey)
        {
            // Reloads the ASN only to get its number for the log; the bill is addressed by erpKey
            // alone.
            var asn = RF.GetById<Asn>(id);
            var formId = "STK_TransferDirect";
            var logName = "ASN直接调拨单提交";
            var submitParam = new SubmitParam()
            {
                Ids = erpKey
            };
            var log = new UploadLog(logName,formId, asn.No,asn.Id, erpKey);
            var result = Resolve<IErpUpload>().ErpUpload(formId, 3, log, submitParam);
            var erpRes = Newtonsoft.Json.JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
            if(erpRes.Result.ResponseStatus.IsSuccess)
            {
                // The audit is sent only after the submit succeeds.
                AuditAllocateAsn(id,erpKey);
            }
        }
        public virtual void AuditAllocateAsn(double id,string erpKey)
        {
            var asn = RF.GetById<Asn>(id);
            var auditParam = new AuditParam
            {
                Ids = erpKey
            };
            var detailIds = string.Join(",", asn.AsnDetailList.Select(TempN => TempN.Id));
            // Logs the bill key instead of detail ids; the audit result is not checked.
            var auditLog = new UploadLog("直接调拨单审核","STK_TransferDirect", asn.No,asn.Id, erpKey);
            var result1 = Resolve<IErpUpload>().ErpUpload("STK_TransferDirect", 2, auditLog, auditParam);
        }
        #endregion
        #region 业务终止调拨申请单
        public virtual void AllocateInTermination(Asn asn, List<AsnDeliveryDetail> dtls)
        {
            var terminationId = "STK_TRANSFERAPPLY";
            var dic = dtls.GroupBy(s => s.SourceKey).ToDictionary(s => s.Key, p => p.ToList());
            // An empty list sends nothing, so the ERP is called only when there are lines to
            // terminate.
            if (dtls.Count() > 0)
            {
                var entryIds = new List<PKEntryId>();
                // A single entry holds the application id and the distinct source entry ids, so
                // details that share a source line are sent only once.
                entryIds.Add(new PKEntryId()
                {
                    Id = asn.SourceKey,
                    EntryIds = string.Join(",", dtls.Select(p=>p.SourceKey).Distinct())
                });
                var terminationParam = new TerminationParam(entryIds, null,asn.SourceKey);
                List<string> dtlIdList = new List<string>();
                dic.ForEach(p => dtlIdList.Add(string.Join(",", p.Value.Select(s => s.Id))));

                var log = new UploadLog("ASN调拨申请单业务终止",terminationId, asn.No,asn.Id, string.Join(";", dtlIdList));
                var result = Resolve<IErpUpload>().ErpUpload(terminationId, 8, log, terminationParam);
            }
        }
        #endregion

        public virtual void SetAsnErpNo(Asn asn, string erpCode, string tableName)
        {
            // Queries the ERP table by the code the save returned; the first row's bill number is
            // written to the ASN.
            var result = Resolve<IErpUpload>().GetReceiveBillRes(tableName, erpCode, new ErpNoParam());
            if (result.IsSuccess)
            {
                var ErpData = result.Result as List<ErpNoParam>;
                using (var tran = DbAccesserFactory.TransactionScope())
                {
                    DB.Update<Asn>().Set(TempN => TempN.ErpNo, ErpData.First().FBillNo).Where(TempN => TempN.Id == asn.Id).Execute();
                    tran.Complete();
                }
            }
        }
        //物料是否启用序列号管理
        public virtual bool CheckItemIsSnManage(double itemId)
        {
            // Counts matching stock-data rows, so any one row for the item with IsSnManage set
            // means serial management is on; this runs one query for each call.
            var count = this.Query<ItemStockData>().Where(p => p.ItemId == itemId && p.IsSnManage== true).Count();
            return count > 0;
        }
        #endregion
    }
}
