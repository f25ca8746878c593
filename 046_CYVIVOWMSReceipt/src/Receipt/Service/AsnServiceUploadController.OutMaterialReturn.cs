/*
 * Sends subcontract material-return receipts to the ERP system, writes the ERP keys back and
 * submits them for audit. UploadOutMaterialReturnByErpWay takes the details in Grounding state and
 * builds the save payload through AsnUploadController. It uploads that payload and, on success,
 * records the ERP number and then calls the audit upload. CreatePcReturnMaterialAsnSaveParam
 * builds one ERP entry per ERP key from the receipt details. SetOutMaterialReturnErpkey reads the
 * saved bill back by response code and stores its number and entry ids on the receipt and its
 * details in one WMS transaction.
 */
using Newtonsoft.Json;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using static CYVIVO.EventMessages.ErpUpdaLoad.Data.AsnPurReceiveBillRes;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MES;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.Util;
using CYVIVO.WMS.Receipt.Receipt.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace CYVIVO.WMS.Receipt.Receipt.Service
{
    public partial class AsnServiceUploadController : DomainController
    {
        public virtual void UploadOutMaterialReturnByErpWay(Asn asn, double? ErpBatchId)
        {
            // FromId names the ERP form for the upload, the ERP number and the audit;
            // InterfaceCode only labels the upload log.
            var FromId = "SUB_RETURNMTRL"; var InterfaceCode = "委外退料单保存";
            // If no detail is in Grounding state, nothing is logged or sent.
            var Details = asn.AsnDetailList
               .Where(s => s.AsnState == AsnState.Grounding).ToList();

            // Serial numbers are keyed by detail id so the payload builder can look up each
            // detail's serials.
            var SnList = GetService<AsnService>().GetAsnSnByAsnId(asn.Id)
                .GroupBy(p => p.AsnDetailId).ToDictionary(s => s.Key, p => p.ToList());
            if (Details.Any())
            {
                // The log lists the ids of every detail of the receipt, not only the Grounding
                // ones being sent.
                var upLoadLog = new UploadLog(InterfaceCode, FromId, asn.No, asn.Id,
                string.Join(",", asn.AsnDetailList.Select(TempN => TempN.Id)), ErpBatchId);
                var outMaterialReturn = GetService<AsnUploadController>().CreateReturnMaterialAsnSaveParam(asn, Details, SnList);
                // The operation argument is 0 here, while AsnUplogadAudit passes 2.
                var result = GetService<IErpUpload>().ErpUpload(FromId, 0, upLoadLog, outMaterialReturn);
                var ErpRes = JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                if (ErpRes.Result.ResponseStatus.IsSuccess)
                {
                    // Without a SourceKey the method returns before SetAsnErpNo, so the ERP number
                    // is not recorded either.
                    if (asn.SourceKey.IsNullOrWhiteSpace()) return;
                    var auditParam = new AuditParam
                    {
                        Ids = asn.SourceKey,
                    };
                    SetAsnErpNo(asn, result.ResponseCode, "SUB_RETURNMTRL");
                    var DetailIds = string.Join(",", asn.AsnDetailList.Select(TempN => TempN.Id));
                    // The audit sends asn.SourceKey as Ids and logs every detail id.
                    GetService<AsnUploadController>().AsnUploadErpAudit("委外退料单审核", FromId, asn.No, asn.Id, DetailIds, auditParam, ErpBatchId);
                }
            }
        }

        /// <summary>
        /// Details are grouped by ErpKey, or by "#" plus Id when ErpKey is null, so keyless details
        /// never merge. Example: details 1 and 2 with key "A" and quantities 3 and 2, plus detail 3
        /// with no key, give entries "A" with 5 and "#3".
        /// </summary>
        public virtual UpLoadParam<ReturnMaterialAsnSaveParam> CreatePcReturnMaterialAsnSaveParam(Asn asn,
            List<AsnDetail> dtlList, Dictionary<double, List<AsnSn>> snDic)
        {
            var ReturnMaterialAsnSave = new ReturnMaterialAsnSaveParam();
            var dtlDic = dtlList.GroupBy(TempN => TempN.ErpKey ?? "#" + TempN.Id).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
            ReturnMaterialAsnSave.FID = asn.ErpKey;
            foreach (var s in dtlDic)
            {
                // Lot, warehouse, BOM and dates come only from the group's first detail.
                var dtl = s.Value.FirstOrDefault();
                var dic = new ReturnMaterialAsnSaveDtl();
                dic.FEntryID = dtl.ErpKey;
                // Sum skips null ActualQty values.
                dic.FQty = s.Value.Sum(p => p.ActualQty) ?? 0;
                dic.FLOT = new Number
                {
                    FNumber = dtl.LotAtt04
                };
                dic.FSTOCKID = new Number()
                {
                    FNumber = dtl.ToErpWarehouseCode == null ? "" : dtl.ToErpWarehouseCode
                };
                dic.FBomId = new Number
                {
                    FNumber = dtl.LotAtt08
                };
                // Production and expiry dates are sent only for shelf-life items, and only when
                // the lot attribute has a value.
                if (HasItemShelfLife(dtl.ItemId))
                {
                    if (dtl.LotAtt01.HasValue)
                        dic.FProduceDate = dtl.LotAtt01.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    if (dtl.LotAtt02.HasValue)
                        dic.FExpiryDate = dtl.LotAtt02.Value.ToString("yyyy-MM-dd HH:mm:ss");
                }
                var sub = new List<BaseSerialSubEntity>();
                foreach (var TempN in s.Value)
                {
                    // Serials are collected from every detail in the group that is serial-managed
                    // and has entries in snDic, all into the entry's single list.
                    if (CheckItemIsSnManage(TempN.ItemId) && snDic.TryGetValue(TempN.Id, out var list))
                    {
                        foreach (var item in list)
                        {
                            var sement = new BaseSerialSubEntity
                            {
                                FSerialNo = item.SN
                            };
                            sub.Add(sement);
                        }
                    }
                }
                dic.FSerialSubEntity = sub;

                ReturnMaterialAsnSave.FEntity.Add(dic);
            }
            var param = new UpLoadParam<ReturnMaterialAsnSaveParam>(ReturnMaterialAsnSave);
            // The flag is set as the string "true", not a boolean.
            param.IsDeleteEntry = "true";
            return param;
        }
        /// <summary>
        /// Returns a map from detail id to ErpKey built from the in-memory details, even when the
        /// ERP query fails or returns nothing. In those cases the keys stay unchanged.
        /// </summary>
        public virtual Dictionary<double, string> SetOutMaterialReturnErpkey(string ResponseCode, Asn asn)
        {
            var Result = GetService<IErpUpload>()
                .GetReceiveBillRes<OutMaterialReturnRes>("SUB_RETURNMTRL", ResponseCode,
                new OutMaterialReturnRes());
            if (Result.IsSuccess)
            {
                var erpModel = Result.Result as List<OutMaterialReturnRes>;
                if (erpModel.Count > 0)
                {
                    // All updates below run in one WMS transaction. If an exception occurs before
                    // Complete, they are not committed.
                    using (var scope = DbAccesserFactory.TransactionScope("WMS"))
                    {

                        // The in-memory receipt is updated as well, so callers see the new key
                        // without reloading it.
                        asn.ErpKey = ResponseCode;
                        DB.Update<Asn>().Set(TempN => TempN.ErpKey, ResponseCode)
                            .Set(TempN => TempN.ErpNo, erpModel.First().FBillNo)
                            .Where(TempN => TempN.Id == asn.Id).Execute();

                        // Delivery lines are grouped by the source key of their subcontract item
                        // bill detail and matched to ERP entries through FSrcEntryId.
                        var DeliveryDic = asn.AsnDeliveryDetailList.GroupBy(p => p.OutSourceReturnBill.OutSourceItemBillDtl.SourceKey)
                            .ToDictionary(p => p.Key, s => s.ToList());

                        foreach (var keyValuePair in DeliveryDic)
                        {
                            var list = erpModel.Where(TempN => TempN.FSrcEntryId == keyValuePair.Key).ToList();
                            // Source keys with no ERP entries are skipped, so their details keep
                            // their previous ErpKey.
                            if (list.Count == 0) continue;
                            // When ERP returns exactly one entry per delivery line of this source
                            // key, entries are handed out in order. j advances once per delivery
                            // line, so all receipt details of that line share its entry.
                            if (list.Count == keyValuePair.Value.Count)
                            {
                                int j = 0;
                                foreach (var asnDeliveryDtl in keyValuePair.Value)
                                {
                                    var dtlList = asn.AsnDetailList.Where(x => asnDeliveryDtl.LineNo == x.DeliveryLineNo).ToList();
                                    foreach (var asnDtl in dtlList)
                                    {
                                        asnDtl.ErpKey = list[j]?.FEntity_FEntryID;
                                        DB.Update<AsnDetail>().Set(TempN => TempN.ErpKey, asnDtl.ErpKey).Where(TempN => TempN.Id == asnDtl.Id).Execute();
                                    }
                                    j++;
                                }
                            }
                            else
                            {
                                // When the counts differ, every detail of every delivery line gets
                                // the first entry's id. Example: three delivery lines and two ERP
                                // entries give all three lines list[0].
                                foreach (var asnDeliveryDtl in keyValuePair.Value)
                                {
                                    var dtlList = asn.AsnDetailList.Where(x => asnDeliveryDtl.LineNo == x.DeliveryLineNo).ToList();
                                    foreach (var asnDtl in dtlList)
                                    {
                                        asnDtl.ErpKey = list[0]?.FEntity_FEntryID;
                                        DB.Update<AsnDetail>().Set(TempN => TempN.ErpKey, asnDtl.ErpKey).Where(TempN => TempN.Id == asnDtl.Id).Execute();
                                    }
                                }
                            }

                        }

                        // Without this call the transaction is not committed, and the key and
                        // number writes above are lost.
                        scope.Complete();
                    }

                }
            }

            var AsnDic = asn.AsnDetailList.ToDictionary(TempN => TempN.Id, TempN => TempN.ErpKey);
            return AsnDic;
        }
        /// <summary>
        /// Wraps the source key as the ids of a submit request.
        /// </summary>
        public virtual SubmitParam CreateSubmitParam(string SourceKey)
        {
            var param = new SubmitParam();
            param.Ids = SourceKey;
            return param;
        }

        /// <summary>
        /// For each receipt, builds the audit parameters and an upload log. If isCreateMessage has
        /// any value, including false, it returns the first receipt's parameters as JSON without
        /// uploading anything. Otherwise each receipt is uploaded in turn. On success its ERP
        /// number is set; on failure SetEmptyAsnErpNo is called. After the loop it returns an empty
        /// string.
        /// </summary>
        public virtual string AsnUplogadAudit(List<Asn> Asns, string InterfaceCode, string FromId,
             bool? isCreateMessage = null, double? ErpBatchId = null)
        {
            foreach (var item in Asns)
            {
                var param = CreateAuditParam(item);
                var Id = item.Id;
                var DtlList = item.AsnDetailList;
                var IdList = string.Join(",", DtlList.Select(TempN => TempN.Id));
                // The log is created even in message mode, where it is never used.
                var upLoadLog = new UploadLog(InterfaceCode, FromId, item.No, Id, IdList, ErpBatchId);
                if (isCreateMessage != null)
                {
                    return JsonConvert.SerializeObject(param);
                }
                else
                {
                    // Each iteration logs the ids of all receipts in the batch, not just the
                    // current one.
                    AppRuntime.Logger.Info("开始执行AsnUplogadAudit上传ERP接口:" + string.Join(",", Asns.Select(x => x.Id)));
                    var auditResult = GetService<IErpUpload>().ErpUpload(FromId, 2, upLoadLog, param);
                    AppRuntime.Logger.Info("结束执行AsnUplogadAudit上传ERP接口:" + string.Join(",", Asns.Select(x => x.Id)));
                    var ErpRes = JsonConvert.DeserializeObject<ErpResult>(auditResult.ResponseStr);
                    if (ErpRes.Result.ResponseStatus.IsSuccess)
                    {
                        SetAsnErpNo(item, auditResult.ResponseCode, FromId);
                    }
                    else
                    {
                        SetEmptyAsnErpNo(item);
                    }
                }
            }

            return "";
        }
    }
}
