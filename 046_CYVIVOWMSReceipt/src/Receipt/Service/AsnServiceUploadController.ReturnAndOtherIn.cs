/*
 * Uploads received inbound orders to the ERP as sales return, miscellaneous inbound and material
 * return documents. The sales return and miscellaneous inbound methods keep only the detail lines
 * in the Grounding state and fetch those lines' serial numbers grouped by detail id. They build
 * the request through a virtual Create…Param method and send it through IErpUpload together with
 * an UploadLog. The ERP reply string is deserialized into ErpResult, and only a successful status
 * leads to SetAsnErpNo storing the returned code on the order; sales returns are then also passed
 * to AsnUplogadAudit. Material returns are routed by cloud type between saving and pushing.
 */
using Newtonsoft.Json;
using CYVIVO.Core.InvOrgExt;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.WMS.Receipt.Receipt.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WMS.Receipt.Receipt.Service
{
    public partial class AsnServiceUploadController : DomainController
    {
        /// <summary>
        /// 销售退货单保存
        /// </summary>
        private void UploadSaleReturn(List<Asn> AsnList, double? ErpBatchId = null)
        {
            string uplaodCode = "SAL_RETURNSTOCK";
            string businessName = "销售退货单保存";
            foreach (var asn in AsnList)
            {
                // Only lines in the Grounding state are uploaded; an order with none is skipped,
                // so no log or request is made for it.
                var asnDtlList = asn.AsnDetailList.Where(s => s.AsnState == AsnState.Grounding).ToList();
                if (!asnDtlList.Any()) { continue; }

                // The log records the ids of all the order's lines, including those filtered out
                // above, while the request carries only the Grounding lines.
                var logInfo = new UploadLog(businessName, uplaodCode, asn.No, asn.Id, string.Join(",", asn.AsnDetailList.Select(TempN => TempN.Id)), ErpBatchId);
                var dtlIds = asnDtlList.Select(TempN => TempN.Id).ToList();
                // Serials are fetched once per order and keyed by detail id so the builder can
                // look them up per line; lines without serials are simply absent from the
                // dictionary.
                var asnSnList = Resolve<AsnController>().GetAsnSnList(dtlIds).GroupBy(TempN => TempN.AsnDetailId).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
                UpLoadParam<ReturnStockAsnSaveParam> upParams = CreateReturnStockAsnSaveParam(asn, asnDtlList, asnSnList);
                ErpUpLoadResult upRes = Resolve<IErpUpload>().ErpUpload(uplaodCode, 0, logInfo, upParams);
                var res = JsonConvert.DeserializeObject<ErpResult>(upRes.ResponseStr);
                // Any status other than success leaves the order unchanged and moves on to the
                // next one; nothing is thrown or retried here.
                if (res.Result.ResponseStatus.IsSuccess)
                {
                    SetAsnErpNo(asn, upRes.ResponseCode, "SAL_RETURNSTOCK");
                    var asns = new List<Asn> { asn };
                    // Audit is requested for this single order right after its ERP number is
                    // stored, so a later order's failure does not affect it.
                    AsnUplogadAudit(asns, "销售退货上传审核", "SAL_RETURNSTOCK", ErpBatchId: ErpBatchId);
                }
            }
        }

        /// <summary>
        /// Builds one ERP entry per distinct SourceKey rather than per detail line, with the header
        /// FID taken from the order's SourceKey.
        /// </summary>
        public virtual UpLoadParam<ReturnStockAsnSaveParam> CreateReturnStockAsnSaveParam(Asn asn, List<AsnDetail> dtlList, Dictionary<double, List<AsnSn>> snDic)
        {
            var save = new ReturnStockAsnSaveParam();
            // Example: lines A (qty 3) and B (qty 2) sharing SourceKey 10 become one entry with
            // FEntryID 10 and FQty 5.
            var dicAssnDtlList = dtlList.GroupBy(TempN => TempN.SourceKey).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
            save.FID = asn.SourceKey;
            foreach (var item in dicAssnDtlList)
            {
                // Lot, warehouse, item and dates come from the first line of the group only; a
                // group is never empty because GroupBy yields only keys that have lines.
                var dtl = item.Value.FirstOrDefault();
                var addDtl = new ReturnStockAsnSaveDtl();
                addDtl.FEntryID = dtl.SourceKey;
                // Sum over nullable quantities skips null values, so a group whose quantities are
                // all null yields 0.
                addDtl.FQty = item.Value.Sum(p => p.ActualQty).GetValueOrDefault();
                addDtl.FLOT = new Number { FNumber = dtl.LotAtt04 };
                // A missing warehouse code is sent as an empty string instead of null.
                addDtl.FSTOCKID = new Number { FNumber = dtl.ToErpWarehouseCode == null ? "" : dtl.ToErpWarehouseCode };
                // Production and expiry dates are sent only for items with shelf life, and each
                // only when set, in the yyyy-MM-dd HH:mm:ss format.
                if (HasItemShelfLife(dtl.ItemId))
                {
                    if (dtl.LotAtt01 != null)
                        addDtl.FProduceDate = dtl.LotAtt01.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    if (dtl.LotAtt02 != null)
                        addDtl.FExpiryDate = dtl.LotAtt02.Value.ToString("yyyy-MM-dd HH:mm:ss");
                }
                var subEntity = new List<BaseSerialSubEntity>();
                var isSnDtl = CheckItemIsSnManage(dtl.ItemId);
                if (isSnDtl)
                {
                    // The serials recorded against every line of the group are sent.
                    foreach (var line in item.Value)
                    if (snDic.TryGetValue(line.Id, out var sns))
                    {
                        foreach (var sn in sns)
                        {
                            var serial = new BaseSerialSubEntity
                            {
                                FSerialNo = sn.SN,
                            };
                            subEntity.Add(serial);
                        }
                    }
                }
                // The serial list is always assigned, left empty for items not under serial
                // management or with no recorded serials.
                addDtl.FSerialSubEntity = subEntity;

                save.FEntity.Add(addDtl);
            }
            var suit = new UpLoadParam<ReturnStockAsnSaveParam>(save)
            { IsDeleteEntry = "true" };
            return suit;
        }


        /// <summary>
        /// 其他入库单上传
        /// </summary>
        /// <param name="cloudType"></param>
        /// <param name="asns"></param>
        private void UploadPcOtherIn(int cloudType, List<Asn> asns, double? ErpBatchId)
        {
            // Only cloud type 0 is handled; any other value returns without uploading anything.
            string uplaodCode = "";
            switch (cloudType)
            {
                case 0:
                    foreach (Asn asn in asns)
                    {
                        uplaodCode = "STK_MISCELLANEOUS";
                        string businessName = "其他入库单上传";
                        var asnDtlList = asn.AsnDetailList.Where(s => s.AsnState == AsnState.Grounding).ToList(); if (!asnDtlList.Any()) { continue; }
                        var dtlIds = asnDtlList.Select(TempN => TempN.Id).ToList();
                        var asnSnList = Resolve<AsnController>().GetAsnSnList(dtlIds).GroupBy(TempN => TempN.AsnDetailId).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
                        UpLoadParam<MisAsnCreateParam> upParams = CreateAsnUpLoadParam(asn, asnDtlList, asnSnList);
                        // Unlike the sales return, this log lists only the Grounding lines that
                        // are actually sent.
                        var logInfo = new UploadLog(businessName, uplaodCode, asn.No, asn.Id, string.Join(",", asnDtlList.Select(TempN => TempN.Id)), ErpBatchId);
                        var upRes = Resolve<IErpUpload>().ErpUpload(uplaodCode, 0, logInfo, upParams);
                        var res = JsonConvert.DeserializeObject<ErpResult>(upRes.ResponseStr);
                        // On success only the ERP number is stored; no separate audit call follows
                        // here, as the request itself sets IsAutoSubmitAndAudit.
                        if (res.Result.ResponseStatus.IsSuccess)
                        {
                            SetAsnErpNo(asn, upRes.ResponseCode, "STK_MISCELLANEOUS");
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds a miscellaneous inbound request with one ERP entry per detail line, unlike the
        /// sales return builder, which merges lines by source key.
        /// </summary>
        public virtual UpLoadParam<MisAsnCreateParam> CreateAsnUpLoadParam(Asn Asn, List<AsnDetail> dtlList, Dictionary<double, List<AsnSn>> snDic)
        {
            var save = new MisAsnCreateParam();
            // The inventory organization's external id serves both as the stock organization and
            // as the fallback owner.
            var OannerCode = Resolve<InvOrgExtController>().GetExternalId();
            var erpLines = new List<MisAsnCreateDtl>();
            var transactionCode = Asn.Transaction.Code;
            save.FStockOrgId = new Number { FNumber = Resolve<InvOrgExtController>().GetExternalId() };
            save.FBillTypeID = new Number { FNumber = "QTRKD01_SYS" };
            // The date uses the order's UpdateDate with default ToString() formatting, not the
            // fixed format used for lot dates.
            save.FDate = Asn.UpdateDate.ToString();
            save.FStockDirect = "GENERAL";
            save.FDEPTID = new Number { FNumber = Asn.Enterprise?.Code };
            save.FNOTE = Asn.Remark;
            //如果没有货主编码，则取配置表的
            if (Asn.ShipperCode.IsNotEmpty() && Asn.ShipperCode != "*")
            {
                // A shipper code of "*" counts as absent, so it also falls back to the
                // organization's id.
                save.FOWNERID = new Number { FNumber = Asn.ShipperCode };
            }
            else
            {
                save.FOWNERID = new Number { FNumber = OannerCode };
            }

            save.F_EVTATRO_QTCRKDYWLX = new Number { FNumber = transactionCode };
            foreach (var dtl in dtlList)
            {
                // Each line must have ToErpWarehouse, Item and ActualQty set, since they are
                // dereferenced directly; the sales return builder instead substitutes an empty
                // warehouse code.
                var erpLine = new MisAsnCreateDtl
                {
                    FSTOCKID = new Number { FNumber = dtl.ToErpWarehouse.Code },
                    FMATERIALID = new Number { FNumber = dtl.Item.Code },
                    FQty = dtl.ActualQty.Value,
                    FLOT = new Number { FNumber = dtl.LotAtt04 },
                    FEntryNote = dtl.Remark,

                };
                if (HasItemShelfLife(dtl.ItemId))
                {
                    if (dtl.LotAtt01 != null)
                        erpLine.FProduceDate = dtl.LotAtt01.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    if (dtl.LotAtt02 != null)
                        erpLine.FExpiryDate = dtl.LotAtt02.Value.ToString("yyyy-MM-dd HH:mm:ss");
                }

                var subEntity = new List<BaseSerialSubEntity>();

                var isSnDtl = CheckItemIsSnManage(dtl.ItemId);
                if (isSnDtl)
                {
                    // Serials are matched by this line's own id, as lines are not grouped here.
                    if (snDic.TryGetValue(dtl.Id, out var sns))
                    {
                        foreach (var sn in sns)
                        {
                            var serial = new BaseSerialSubEntity
                            {
                                FSerialNo = sn.SN,
                            };
                            subEntity.Add(serial);
                        }
                    }
                }
                erpLine.FSerialSubEntity = subEntity;
                erpLines.Add(erpLine);
            }
            save.FEntity = erpLines;
            var suit = new UpLoadParam<MisAsnCreateParam>(save)
            { IsAutoSubmitAndAudit = "true" };
            return suit;
        }

        /// <summary>
        /// 退料单
        /// </summary>
        /// <param name="cloudType"></param>
        /// <param name="asns"></param>
        /// <returns></returns>
        public virtual List<ErpUpLoadResult> UploadMaterialReturn(int cloudType, List<Asn> asns, bool isLptl = false, double? ErpBatchId = null)
        {
            //ERP暂不支持维修返回上传
            asns = asns.Where(t => t.Transaction.Code != "TLYY03_SYS").ToList();

            // Results are collected from every path; a cloud type other than 0 or 1 returns the
            // list empty.
            var results = new List<ErpUpLoadResult>();
            switch (cloudType)
            {
                case 0:
                    // Cloud type 0 saves all remaining orders in one MaterialReturnSave call and
                    // returns its results.
                    results.AddRange(MaterialReturnSave(asns, isLptl, ErpBatchId));
                    break;
                case 1://push
                    // Only TLYY01_SYS orders take this push path; pushAsns is a deferred query,
                    // re-evaluated on each use below.
                    var pushAsns = asns.Where(t => t.Transaction.Code == "TLYY01_SYS");
                    var pushAsnIds = pushAsns.Select(t => t.Id).ToArray();
                    if (pushAsnIds.Any())
                    {
                        var pushAsnNos = pushAsns.Select(x => x.No).ToList();

                        //如果在erp已经存在，则按保存下发
                        var existsNos = Resolve<IErpUpload>().GetExistLogByBillIds(pushAsnNos, cloudType);
                        // Orders whose numbers are not among those returned by
                        // GetExistLogByBillIds are pushed with the caller's isLptl flag.
                        var pushs = pushAsns.Where(t => !existsNos.Contains(t.No));
                        if (pushs.Any())
                        {
                            results.AddRange(MtrlPush(pushs.ToList(), ErpBatchId, isLptl));
                        }
                        if (existsNos.Any())
                        {
                            var saves = pushAsns.Where(t => existsNos.Contains(t.No)).ToList();
                            // Each already existing order is re-sent through this method with
                            // cloud type 0, one order per call, so it reaches MaterialReturnSave;
                            // the repeated TLYY03_SYS filter does not remove it.
                            foreach (var soId in saves)
                            {
                                var sos = new List<Asn>() { soId };
                                results.AddRange(UploadMaterialReturn(0, sos, isLptl, ErpBatchId));
                            }
                        }
                    }

                    //其他业务类型的下发
                    var dtls = asns.Where(t => !pushAsnIds.Contains(t.Id));
                    // The remaining transaction codes are pushed with isLptl false regardless of
                    // the argument; those whose numbers already exist are dropped and not saved,
                    // unlike on the TLYY01_SYS path.
                    if (dtls.Any())
                    {
                        var asnNos = dtls.Select(t => t.No).ToList();
                        var existsNos = Resolve<IErpUpload>().GetExistLogByBillIds(asnNos, cloudType);
                        var asns1 = dtls.Where(t => !existsNos.Contains(t.No));
                        results.AddRange(MtrlPush(asns1.ToList(), ErpBatchId, false));
                    }

                    break;
            }
            return results;
        }
    }
}
