/*
 * Sends production material-return documents for Asn records to the ERP through IErpUpload and
 * writes the keys the ERP returns back onto Asn and AsnDetail rows. MaterialReturnSave builds a
 * save payload for each Asn with CreatePickMtrlSaveParam, uploads it, and passes the response code
 * to SetPickMtrlErpkey. MtrlPush first pushes from source keys to a return document; only on
 * success does it store the keys and then upload the same Asn through UploadMaterialReturn.
 * UploadMaterialReturnReverse handles delete and unaudit, and a successful unaudit is followed by
 * a delete of the same Asn.
 */
using Newtonsoft.Json;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using AsnCloudType = CYVIVO.EventMessages.ErpUpdaLoad.ErpUploadType;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using static CYVIVO.EventMessages.ErpUpdaLoad.Data.AsnPurReceiveBillRes;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Receipt.Data;
using CYVIVO.WMS.Shipment;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;
using CYVIVO.Data.Transaction;
using ShippingOrderParams = CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;

namespace CYVIVO.WMS.Receipt.Receipt.Service
{
    public partial class AsnServiceUploadController
    {
        /// <summary>
        /// 生产退料单推送
        /// </summary>
        private List<ErpUpLoadResult> MaterialReturnSave(List<Asn> asns, bool isLptl, Double? ErpBatchId)
        {
            var businessTypeKey = "PRD_ReturnMtrl";
            // When isLptl is true every detail is taken; otherwise only details in Grounding
            // state. Serial numbers for all of them are fetched in one call and grouped by
            // AsnDetailId, so CreatePickMtrlSaveParam can look them up by detail Id.
            var DtlList = asns.SelectMany(s => s.AsnDetailList).Where(p=>isLptl || p.AsnState == AsnState.Grounding).ToList();
            var NoIds = DtlList.Select(TempN => TempN.Id).ToList();
            var AllSnList = Service.Resolve<AsnController>().GetAsnSnList(NoIds);
            var AllSnDic = AllSnList.GroupBy(p => p.AsnDetailId).ToDictionary(s => s.Key, p => p.ToList());

            var uploadlist = new List<ErpUpLoadResult>();
            foreach (var asnDetail in asns)
            {
                // Comma-joined Ids of this Asn's selected details; they are recorded in the upload
                // log.
                var NoIdArrString = string.Join(",", asnDetail.AsnDetailList.Where(p => isLptl || p.AsnState == AsnState.Grounding).Select(TempN => TempN.Id));
                //生产退料拉式单据保存
                var param = CreatePickMtrlSaveParam(asnDetail,AllSnDic, isLptl);
                var uploadLog = new UploadLog("生产退料单保存", businessTypeKey, asnDetail.No, asnDetail.Id, NoIdArrString, ErpBatchId);
                // Cloud type 0 is sent here. The result is added to the list whatever its outcome,
                // and SetPickMtrlErpkey writes keys only if the ERP query on this response code
                // succeeds and returns rows.
                var result = Service.Resolve<IErpUpload>().ErpUpload(businessTypeKey, 0, uploadLog, param);
                uploadlist.Add(result);
                var SetPickMtrlErpkeyResult = SetPickMtrlErpkey(result.ResponseCode, asnDetail);
            }

            return uploadlist;
        }
        /// <summary>
        /// 生产退料单推送
        /// </summary>
        private List<ErpUpLoadResult> MtrlPush(List<Asn> asns, Double? ErpBatchId, bool isLptl = false)
        {
            var DtlList = new List<AsnDetail>();
            List<string> SourceKeys = new List<string>();
            DtlList = asns.SelectMany(s => s.AsnDetailList).Where(p => isLptl || p.AsnState == AsnState.Grounding).ToList();
            // The SoNo of each selected detail becomes a lookup key, so all matching shipping
            // order details are loaded in a single query.
            SourceKeys = DtlList.Select(TempN => TempN.SoNo).ToList();
            var AllSourceKeyList = Service.Resolve<ShippingOrderDetailDao>().GetShippingOrderDetail(SourceKeys);
            var AllSourceKeyDic = AllSourceKeyList.GroupBy(TempN => new
            {
                TempN.ShippingOrderNo,
                TempN.LineNo
            }).ToDictionary(TempN => TempN.Key.ShippingOrderNo + TempN.Key.LineNo, TempN => TempN.FirstOrDefault());


            var uploadlist = new List<ErpUpLoadResult>();
            List<string> PreDocumentNos;
            List<AsnDetail> SelectAsnDetails;
            foreach (var asnDetail in asns)
            {
                PreDocumentNos = new List<string>();
                SelectAsnDetails = asnDetail.AsnDetailList.Where(p => isLptl || p.AsnState == AsnState.Grounding).ToList();
                // For a source return, each selected detail takes its SourceKey from the matched
                // shipping order line, and that key is also written onto the detail. Details with
                // no match add nothing. Otherwise the existing SourceKey of every detail is used,
                // including details that were not selected.
                if (asnDetail.IsSourceReturn)
                {
                    foreach (var SelectAsnDetail in SelectAsnDetails)
                    {
                        if (AllSourceKeyDic.TryGetValue(SelectAsnDetail.SoNo + SelectAsnDetail.SoDtlLineNo, out ShippingOrderDetail shippingOrderDetail))
                        {
                            SelectAsnDetail.SourceKey = shippingOrderDetail.SourceKey;
                            PreDocumentNos.Add(shippingOrderDetail.SourceKey);
                        }
                    }
                }
                else
                {
                    PreDocumentNos = asnDetail.AsnDetailList.Select(TempN => TempN.SourceKey).ToList();
                }

                // Maps each distinct source key to its count minus one, as a string. For example,
                // ["K1","K1","K2"] gives {"K1":"1","K2":"0"}.
                Dictionary<string, string> CustomParams = PreDocumentNos.GroupBy(p => p).ToDictionary(p => p.Key, s => (s.Count() - 1).ToString());
                // The joined key list keeps duplicates, so it lines up with the counts above.
                var SourceKey = string.Join(",", PreDocumentNos);

                var PushParam = new PushParam("PRD_ReturnMtrl", SourceKey, null);
                PushParam.CustomParams = CustomParams;
                PushParam.RuleId = "PRD_PPBOM2RETURNMTRL";
                var businessTypeKey = "PRD_PPBOM";
                var NoIdArrString = string.Join(",", SelectAsnDetails.Select(TempN => TempN.Id));
                var uploadLog = new UploadLog("生产用料清单下推生产退料单", businessTypeKey, asnDetail.No, asnDetail.Id, NoIdArrString);
                // The push runs under business type "PRD_PPBOM" with cloud type 1 and the rule id
                // set above.
                var result = Service.Resolve<IErpUpload>().ErpUpload(businessTypeKey, 1, uploadLog, PushParam);
                uploadlist.Add(result);

                var ErpResult = JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                // The key write-back and the follow-up save run only when the deserialized
                // response reports success. A failed push leaves only its own result in the list.
                if (ErpResult.Result.ResponseStatus.IsSuccess)
                {
                    var SetPickMtrlErpkeyResult = SetPickMtrlErpkey(result.ResponseCode, asnDetail);
                    //推送后直接保存
                    var asnList = new List<Asn>
                    {
                        asnDetail
                    };
                    // The save results are appended after the push result, so one Asn can add
                    // several entries to the returned list.
                    uploadlist.AddRange(UploadMaterialReturn(0, asnList, isLptl, ErpBatchId));
                }
            }

            return uploadlist;
        }
        /// <summary>
        /// 生产退料单推送成功后生产退料单的Erpkey和Erpno
        /// </summary>
        /// <param name="ResponseCode"></param>
        /// <param name="asn"></param>
        /// <returns></returns>
        public virtual Dictionary<double, string> SetPickMtrlErpkey(string ResponseCode, Asn asn)
        {
            // Queries the ERP for the "PRD_ReturnMtrl" bill under this response code. The untyped
            // result is cast to a list of PickMtrlRes.
            var Result = Service.Resolve<IErpUpload>().GetReceiveBillRes("PRD_ReturnMtrl", ResponseCode, new PickMtrlRes());
            if (Result.IsSuccess)
            {
                var PickMtrlResList = Result.Result as List<PickMtrlRes>;
                if (PickMtrlResList.Count > 0)
                {
                    //明细表目前没有和轻云先关联的字段，暂时使用SourceKey和FEntrySrcEnteryId对应
                    using (var scope = CYVIVO.Data.DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
                    {
                        asn.ErpKey = ResponseCode;
                        // The bill number of the first returned row is stored as the Asn's ErpNo.
                        var FID = PickMtrlResList.First().FBillNo;
                        DB.Update<Asn>().Set(TempN => TempN.ErpKey, ResponseCode).Set(TempN => TempN.ErpNo, FID).Where(TempN => TempN.Id == asn.Id).Execute();
                        // Details are grouped by SourceKey and matched to the rows whose
                        // FEntrySrcEnteryId equals that key. Entry ids are assigned by position,
                        // and only when the counts are equal. For example, two details keyed "K"
                        // and two rows keyed "K": the first detail gets the first row's
                        // FEntity_FEntryID. If the counts differ, that group is left unchanged.
                        var AsnDic = asn.AsnDetailList.GroupBy(p => p.SourceKey).ToDictionary(p => p.Key, s => s.ToList());
                        foreach (var item in AsnDic)
                        {
                            var SelectResults = PickMtrlResList.Where(TempN => TempN.FEntrySrcEnteryId == item.Key).ToList();
                            if (SelectResults.Count == item.Value.Count)
                            {
                                int index = 0;
                                foreach (var asnDtl in item.Value)
                                {
                                    asnDtl.ErpKey = SelectResults[index]?.FEntity_FEntryID;
                                    DB.Update<AsnDetail>().Set(TempN => TempN.ErpKey, asnDtl.ErpKey).Where(TempN => TempN.Id == asnDtl.Id).Execute();
                                    index++;
                                };
                            }
                        }
                        scope.Complete();
                    }

                }
            }
            // Maps each detail Id to its ErpKey. Details that were not updated keep whatever
            // ErpKey they already had.
            var Dic = asn.AsnDetailList.ToDictionary(TempN => TempN.Id, TempN => TempN.ErpKey);
            return Dic;
        }

        /// <summary>
        /// 生产退料单保存参数
        /// </summary>
        /// <param name="asn"></param>
        /// <returns></returns>
        public virtual UpLoadParam<PickMtrlSaveData> CreatePickMtrlSaveParam(Asn asn, Dictionary<double, List<AsnSn>> snDic, bool isLptl = false)
        {
            var PickMtrlSaveData = new PickMtrlSaveData();
            // Carries the Asn's current ErpKey as the header id, which is unset until
            // SetPickMtrlErpkey has stored one.
            PickMtrlSaveData.FID = asn.ErpKey;
            PickMtrlSaveData.FDescription = asn.Remark;
            var ReType = GetFReturnType(asn.Transaction.ErpProcessName);
            // Details that share an ErpKey become one entry with summed quantities. A detail
            // without an ErpKey gets its own key "#"+Id. For example, two details with "E5" merge
            // into one entry, and detail 7 with no key becomes "#7".
            var AsnDetailDic = asn.AsnDetailList.GroupBy(TempN => TempN.ErpKey ?? "#" + TempN.Id).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
            foreach (var Detail in AsnDetailDic)
            {
                // The material, lot, warehouse and remark for the entry come from the first detail
                // of the group.
                var selectW = Detail.Value.FirstOrDefault();
                var res = new FPickMtrlEntry();
                res.FEntryID = selectW.ErpKey;
                res.FMaterialId = new FMaterialId() { FNumber = selectW.ItemCode };
                res.FAPPQty = Detail.Value.Sum(TempN => TempN.ExpectQty);
                // When isLptl is true the quantity is the summed expected quantity; otherwise it
                // is the summed actual quantity.
                res.FQty = isLptl ? Detail.Value.Sum(TempN => TempN.ExpectQty) : Detail.Value.Sum(TempN => TempN.ActualQty) ?? 0;
                res.FLot = new LOT() { FNumber = selectW.LotAtt04 };
                // Requires ErpProcessName to parse to a positive integer, because .Value on a null
                // result throws InvalidOperationException.
                res.FReturnType = ReType.Value;
                res.FReturnReason = new ShippingOrderParams.Number() { FNumber = asn.Reason };
                res.FStockID = new FStockID() { FNumber = selectW.ToErpWarehouse?.Code };
                res.FEntrtyMemo = selectW.Remark;
                var SnList = new List<SerialSubEntity>();
                foreach (var item in Detail.Value)
                {
                    // Serial numbers are added only for items under serial management that have
                    // entries in snDic. Serials from every detail in the group are collected into
                    // this one entry.
                    if (CheckItemIsSnManage(item.ItemId) && snDic.TryGetValue(item.Id, out List<AsnSn> AsnSns))
                    {
                        foreach (var AsnSn in AsnSns)
                        {
                            var sn = new SerialSubEntity();
                            sn.FSerialNo = AsnSn.SN;
                            SnList.Add(sn);
                        }
                    }
                }
                res.FSerialSubEntityList = SnList;
                PickMtrlSaveData.FEntity.Add(res);
            }
            var Result = new UpLoadParam<PickMtrlSaveData>(PickMtrlSaveData);
            Result.IsDeleteEntry = "true";
            // Auto submit and audit are requested only when isLptl is false.
            Result.IsAutoSubmitAndAudit = isLptl ? "False" : "True";
            return Result;
        }
        /// <summary>
        /// 退料类型
        /// </summary>
        /// <returns></returns>
        public virtual int? GetFReturnType(string ErpProcessName)
        {
            // Returns only positive integers. For example, "12" gives 12, while "0", "-3", text
            // and null give null.
            if (int.TryParse(ErpProcessName, out var ReType))
            {
                return ReType > 0 ? ReType : (int?)null;
            }
            return null;
        }

        /// <summary>
        /// 生产退料单删除&反审核
        /// </summary>
        public virtual void UploadMaterialReturnReverse(int cloudType, List<Asn> asns)
        {
            // A cloud type other than Delete or UnAudit does nothing.
            switch (cloudType)
            {
                case (int)AsnCloudType.Delete:
                    {
                        foreach (var asn in asns)
                        {
                            // The Asn's ErpKey is sent as the id to delete. The delete result is
                            // not examined.
                            var param = new DeleteParam { Ids = asn.ErpKey };
                            var businessTypeKey = "PRD_ReturnMtrl";
                            var uploadLog = new UploadLog("生产退料单删除", businessTypeKey, asn.No, asn.Id, asn.Id.ToString());
                            var result = Service.Resolve<IErpUpload>().ErpUpload(businessTypeKey, cloudType, uploadLog, param);
                        }
                        return;
                    }
                case (int)AsnCloudType.UnAudit:
                    {
                        foreach (var asn in asns)
                        {
                            var param = new UnAuditParam { Ids = asn.ErpKey };
                            var businessTypeKey = "PRD_ReturnMtrl";
                            var uploadLog = new UploadLog("生产退料单反审核", businessTypeKey, asn.No, asn.Id, asn.Id.ToString());
                            var result = Service.Resolve<IErpUpload>().ErpUpload(businessTypeKey, cloudType, uploadLog, param);
                            var ErpResult = JsonConvert.DeserializeObject<ErpResult>(result.ResponseStr);
                            // A successful unaudit calls this method again with Delete for this
                            // single Asn. If the unaudit fails, the Asn is left as it is.
                            if (ErpResult.Result.ResponseStatus.IsSuccess)
                            {
                                var deleteAsns = new List<Asn>
                                {
                                    asn
                                };
                                UploadMaterialReturnReverse((int)AsnCloudType.Delete, deleteAsns);
                            }
                        }
                        return;
                    }
            }
        }
    }
}
