/*
 * Sends goods-receipt ASNs (advance shipping notices) to the ERP and writes the ERP bill numbers
 * and entry ids it returns back onto the ASN, its detail rows and its delivery rows.
 * UploadExternalSystem is the single router: it checks the synchronous-upload switch, then picks a
 * routine by order type and, for several types, by AsnSource. Each routine builds an upload log
 * and a save, push, submit or audit request, sends it through IErpUpload and reads the JSON reply.
 * On success it stores the returned keys and often calls UploadExternalSystem again, passing an
 * Erp_Action value as cloudType so that the next call runs the next step of the chain.
 */
using Newtonsoft.Json;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Enums;
using CYVIVO.Core.InvOrgExt;
using CYVIVO.Core.SynchronousUploadConfigs;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.ErpUpdaLoad;
using Erp_Action = CYVIVO.EventMessages.ErpUpdaLoad.ErpUploadType;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using static CYVIVO.EventMessages.ErpUpdaLoad.Data.AsnPurReceiveBillRes;
using static CYVIVO.EventMessages.ErpUpdaLoad.Data.PurReceiveBillRes;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Logging;
using CYVIVO.MES.TaskManagement.Reports;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Receipt.Receipt.Data;
using CYVIVO.WMS.Shipment;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.Receipt.Receipt.Service
{
    public partial class AsnServiceUploadController : DomainController
    {

        /// <summary>
        /// Uploads each ASN on its own. Each ASN gets a fresh ERP batch id before its upload, and
        /// the method returns only the string from the last ASN's upload.
        /// </summary>
        public virtual string UploadTransactionsToInf<T>(List<T> values, OrderType orderType, int cloudType, TransactionType? transactionType = null, bool? IsSubmit = null, bool? isCreateMessage = null)
        {
            var result = "";

            // The `as` cast gives null unless T is Asn, so callers must pass a List<Asn>.
            var list = values as List<Asn>;
            foreach (var item in list)
            {
                List<Asn> values2 = new List<Asn> { item };
                // The id returned for the ASN number is passed to UploadExternalSystem as
                // ErpBatchId, which ties the upload logs of this ASN together.
                double? Id = AppRuntime.Service.Resolve<IErpUpload>().SaveUploadInvTransactionsToInf(item.No);
                result = UploadExternalSystem(values2, orderType, cloudType, transactionType, isCreateMessage, Id);
            }
            return result;
        }

        /// <summary>
        /// Entry point for every ASN upload, and the target of the recursive calls in this file.
        /// The cloudType argument selects a step inside the per-type routines, and nested calls
        /// fill it with an Erp_Action value. Only the purchase branch returns its routine's string;
        /// every other branch, and a disabled upload switch, yields string.Empty.
        /// </summary>
        public virtual string UploadExternalSystem<T>(List<T> values, OrderType orderType, int cloudType, TransactionType? transactionType = null, bool? isCreateMessage = null, double? ErpBatchId = null, double? logId = null)
        {
            // When the synchronous-upload config is off, nothing is sent and nothing is logged.
            var IsUpLoadlConfigValue = ConfigService.GetConfig<IsUpLoadlConfigValue>(new SynchronousUploadConfig());
            if (!IsUpLoadlConfigValue.IsUpLoad) return string.Empty;
            LogManager.Logger.Warn("[{0}]ASN开始上传ERP".L10nFormat(orderType.ToLabel()));
            switch (orderType)
            {
                case OrderType.Po:
                    // A purchase ASN with a transaction type set is uploaded only when that type
                    // is STORAGEINTRANSACTION. Any other non-null type leaves the switch and
                    // returns an empty string.
                    if (transactionType != null)
                    {
                        if (transactionType == TransactionType.STORAGEINTRANSACTION)
                        {
                            var myValues2 = values as List<Asn>;
                            return UploadPurchaseInStorage(cloudType, myValues2, isCreateMessage, ErpBatchId);
                        }
                    }
                    else
                    {
                        var myValues = values as List<Asn>;
                        return UploadPurchaseIn(cloudType, myValues, isCreateMessage, ErpBatchId, logId);
                    }
                    break;
                case OrderType.SaleReturn:
                    var SaleReturnAsnLsit = values as List<Asn>;
                    UploadSaleReturn(SaleReturnAsnLsit, ErpBatchId);
                    break;
                case OrderType.OtherInBound:
                    var OtherInBoundList = values as List<Asn>;
                    // Other-inbound ASNs are split by origin. ASNs created internally or in the
                    // app go through UploadPcOtherIn, and ERP-created ASNs go through
                    // UploadOtherInErpWays. ASNs from any other source are not uploaded here.
                    var otherInBoundReveiveAsn = OtherInBoundList.Where(TempN => TempN.AsnSource == AsnSource.Internal || TempN.AsnSource == AsnSource.APP).ToList();
                    var otherInBoundErpAsn = OtherInBoundList.Where(TempN => TempN.AsnSource == AsnSource.ErpWay).ToList();
                    if (otherInBoundReveiveAsn.Any())
                        UploadPcOtherIn(cloudType, otherInBoundReveiveAsn, ErpBatchId);
                    if (otherInBoundErpAsn.Any())
                        UploadOtherInErpWays(new List<Asn>(otherInBoundErpAsn), ErpBatchId);
                    break;
                case OrderType.MaterialReturn:
                    var myValues3 = values as List<Asn>;
                    // ASNs whose transaction code equals this literal are dropped before the
                    // upload. UploadMaterialReturn is then called with a null batch id, so
                    // ErpBatchId does not reach its logs.
                    myValues3 = myValues3.Where(p => p.Transaction.Code != "TLYY03_SYS").ToList();
                    UploadMaterialReturn(cloudType, myValues3, null);
                    break;
                case OrderType.MakeOrder:
                    var materialValues = values as List<Asn>;
                    // Finished-goods ASNs from ERP are uploaded before the internal and MES ones.
                    // The ERP path can trigger a nested audit call through this same router.
                    var MakeOrderReveiveAsn = materialValues.Where(TempN => TempN.AsnSource == AsnSource.Internal || TempN.AsnSource == AsnSource.MesWay).ToList();
                    var MakeOrderErpAsn = materialValues.Where(TempN => TempN.AsnSource == AsnSource.ErpWay).ToList();
                    if (MakeOrderErpAsn.Any())
                        UploadFinishedErpWays(cloudType, MakeOrderErpAsn, isCreateMessage, ErpBatchId);
                    if (MakeOrderReveiveAsn.Any())
                    {
                        FinishedINSTOCKPush(cloudType, MakeOrderReveiveAsn, ErpBatchId);
                    }
                    break;
                case OrderType.ErpOutMaterialReturn:
                    var myValues2s = values as List<Asn>;
                    // Outsourced material returns are routed one ASN at a time by origin. ASNs
                    // that are neither ERP-made nor internal are skipped.
                    foreach (var item in myValues2s)
                    {
                        if (item.AsnSource == AsnSource.ErpWay)
                        {
                            UploadOutMaterialReturnByErpWay(item, ErpBatchId);
                        }
                        else if (item.AsnSource == AsnSource.Internal)
                        {
                            UploadOutMaterialReturnByPc(item, cloudType, ErpBatchId);
                        }
                    }
                    break;
                case OrderType.Transfer:
                    var myValues4s = values as List<Asn>;
                    foreach (var item in myValues4s)
                    {
                        // Only ERP-created transfers are sent. A direct transfer is audited once
                        // it is in the Grounding state, and a transfer request is handed to
                        // UploadAllocateAsn.
                        if (item.AsnSource != AsnSource.ErpWay)
                        {

                        }
                        else if (item.Transaction.Name == "直接调拨单" && item.AsnState == AsnState.Grounding)
                        {
                            // The audit targets the ERP bill whose id the ASN holds in SourceKey.
                            var audit = new AuditParam
                            {
                                Ids = item.SourceKey,
                            };
                            // Every detail id of the ASN is recorded in the audit log, for example
                            // "11,12,13".
                            string UploadDetailIds = string.Join(",", item.AsnDetailList.Select(TempN => TempN.Id));
                            AppRuntime.Service.Resolve<AsnUploadController>().AsnUploadErpAudit("直接调拨单审核", "STK_TransferDirect", item.No, item.Id, UploadDetailIds, audit, ErpBatchId);
                        }
                        else if (item.Transaction.Name == "调拨申请单")
                        {
                            AppRuntime.Service.Resolve<AsnUploadController>().UploadAllocateAsn(cloudType, item, ErpBatchId);
                        }


                    }
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads back the purchase receive bill created under ResponseCode and copies its bill
        /// number and entry ids onto the ASN, its delivery rows and its matching detail rows. It
        /// returns a map from delivery-row Id to SourceKey. When the query fails, the map holds
        /// whatever keys the rows already had. Duplicate delivery-row ids would make ToDictionary
        /// throw.
        /// </summary>
        public virtual Dictionary<double, string> SetErpkey(string ResponseCode, Asn asn)
        {
            ErpUpLoadResult erpUpLoadResult =
                AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes("PUR_ReceiveBill", ResponseCode,
                    new PurReceiveBillRes());
            if (erpUpLoadResult.IsSuccess)
            {
                List<PurReceiveBillRes> erpResult = erpUpLoadResult.Result as List<PurReceiveBillRes>;

                // The ASN header and its rows are written only when the ERP returns at least one
                // row. IQC keys are still set on any successful query.
                if (erpResult.Count > 0)
                {
                    // The in-memory ASN is updated along with the database row, so later steps in
                    // the same call see the new key.
                    asn.SourceKey = ResponseCode;
                    DB.Update<Asn>().Set(TempN => TempN.SourceKey, ResponseCode).Set(TempN => TempN.ErpNo, erpResult?.First().FBillNo).Where(TempN => TempN.Id == asn.Id).Execute();

                    foreach (var deliv in asn.AsnDeliveryDetailList)
                    {
                        var first = new PurReceiveBillRes();
                        // Delivery rows with no purchase-order line are matched on gift flag,
                        // quantity and material code. The quantities are compared as text, so an
                        // ExpectQty of 10 matches only an FActReceiveQty of exactly "10". If no
                        // row matches, SourceKey becomes null.
                        if (!deliv.PurchaseOrderDetailId.HasValue)
                        {
                            first = erpResult.Where(TempN => TempN.FGiveAway == deliv.IsGift.ToString() && TempN.FActReceiveQty == deliv.ExpectQty.ToString() && TempN.FMaterialId__FNumber == deliv.ItemCode).FirstOrDefault();
                            deliv.SourceKey = first?.FDetailEntity_Fentryid;

                        }
                        else
                        {
                            // Rows with a purchase-order line are matched on the ERP link id,
                            // which must equal the SourceKey of the purchase-order detail.
                            first = erpResult.Where(TempN => TempN.FDetailEntity_Link_FSId == deliv.PurchaseOrderDetail.SourceKey).FirstOrDefault();
                            deliv.SourceKey = first?.FDetailEntity_Fentryid;

                        }

                        // The key is written even when it is null, which clears any earlier
                        // SourceKey on the delivery row.
                        DB.Update<AsnDeliveryDetail>().Set(TempN => TempN.SourceKey, deliv.SourceKey).Where(TempN => TempN.Id == deliv.Id).Execute();

                        // Detail rows carry the same key as their delivery row. They are found by
                        // ASN id together with DeliveryLineNo equal to the delivery row's LineNo.
                        DB.Update<AsnDetail>().Set(TempN => TempN.SourceKey, deliv.SourceKey).Where(TempN => TempN.AsnId == deliv.AsnId && TempN.DeliveryLineNo == deliv.LineNo).Execute();
                    }
                }

                SetAsnIqcInspectionErpkey(asn);
            }

            Dictionary<double, string> keys = asn.AsnDeliveryDetailList.ToDictionary(TempN => TempN.Id, TempN => TempN.SourceKey);
            return keys;
        }

        /// <summary>
        /// Reads back the stock in-bill for ResponseCode and stamps its bill number and first entry
        /// id on the ASN and on the one given detail. The inventory transactions of that detail get
        /// the same numbers in memory only. This method does not save them, so the caller must
        /// persist them.
        /// </summary>
        public virtual void SetAsnDetaiErpkey(string ResponseCode, AsnDetail asnDetail, List<InvTransaction> invTransactions)
        {
            ErpUpLoadResult erpUpLoadResult =
                AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes("STK_InStock", ResponseCode,
                    new PuInStockBillRes());
            if (erpUpLoadResult.IsSuccess)
            {
                List<PuInStockBillRes> erpResult = erpUpLoadResult.Result as List<PuInStockBillRes>;
                if (erpResult.Count > 0)
                {
                    // Both saves run in one WMS transaction scope. If Complete is not reached,
                    // neither the ASN nor the detail change is committed.
                    using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                    {
                        var asn = asnDetail.Asn;
                        asn.ErpKey = ResponseCode;
                        asn.ErpNoAttr1 = erpResult.First().FBillNo;
                        RepositoryFactory.Save(asn);
                        // Only the first returned row is used. The detail's ErpKey takes that
                        // row's entry id, whichever line it belongs to.
                        var item = erpResult.FirstOrDefault();
                        asnDetail.ErpKey = item?.FInStockEntry_Fentryid;
                        asnDetail.SapVoucher = item.FBillNo;
                        RepositoryFactory.Save(asnDetail);
                        // Transactions are matched on BillDtlId equal to this detail's Id.
                        var invs = invTransactions.Where(TempN => TempN.BillDtlId == asnDetail?.Id);
                        foreach (var inv in invs)
                        {
                            inv.ErpNo = erpResult.First().FBillNo;
                            inv.ErpDetailId = asnDetail.ErpKey;
                        }
                        tran.Complete();
                    }
                }
            }
        }

        /// <summary>
        /// Saves each ERP-created other-inbound ASN that has Grounding details. ASNs whose save
        /// succeeds are then audited together in one call after the loop, and an ASN with no
        /// Grounding detail is skipped entirely.
        /// </summary>
        private void UploadOtherInErpWays(List<Asn> asns, double? ErpBatchId = null)
        {
            var Keys = "STK_MISCELLANEOUS";
            var LogName = "其他入库单保存";
            var auditAsnList = new List<Asn>();
            foreach (var asn1 in asns)
            {
                var currAsnGroundingDetails = asn1.AsnDetailList.Where(s => s.AsnState == AsnState.Grounding).ToList();
                if (!currAsnGroundingDetails.Any()) continue;
                // The log lists every detail id of the ASN, while the request below carries only
                // the Grounding details.
                var log = new UploadLog(LogName, Keys, asn1.No, asn1.Id, string.Join(",", asn1.AsnDetailList.Select(TempN => TempN.Id)), ErpBatchId);
                var detailIds = currAsnGroundingDetails.Select(TempN => TempN.Id).ToList();
                // Serial numbers are loaded only for the Grounding details and grouped by detail
                // id, as CreateMisAsnSaveParam expects.
                var snDic = AppRuntime.Service.Resolve<AsnController>().GetAsnSnList(detailIds)
                        .GroupBy(TempN => TempN.AsnDetailId).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
                var param = CreateMisAsnSaveParam(asn1, currAsnGroundingDetails, snDic);
                var ErpLog3 = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys,
                                    (int)Erp_Action.Save, log, param);
                var resultr =
                    JsonConvert
                        .DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(
                            ErpLog3.ResponseStr);
                // Only a successful save stores the ERP number and queues the ASN for the audit.
                // Failures stay in the log and are not retried here.
                if (resultr.Result.ResponseStatus.IsSuccess)
                {
                    SetAsnErpNo(asn1, ErpLog3.ResponseCode, "STK_MISCELLANEOUS");
                    auditAsnList.Add(asn1);
                }
            }
            if (auditAsnList.Any())
                AsnUplogadAudit(auditAsnList, "其他入库单审核", "STK_MISCELLANEOUS", null, ErpBatchId);
        }

        /// <summary>
        /// Same grouping as the sales return save. Details are merged by SourceKey, quantities are
        /// summed with null as 0, and serial numbers come from every detail of each group.
        /// </summary>
        public virtual UpLoadParam<MisAsnSaveParam> CreateMisAsnSaveParam(Asn asn, List<AsnDetail> dtlList, Dictionary<double, List<AsnSn>> snDic)
        {
            // The bill id comes from the ASN's SourceKey, so the request updates that existing ERP
            // bill.
            var save = new MisAsnSaveParam();
            save.FID = asn.SourceKey;
            // Grouping by SourceKey needs every detail to have a key, because a null key makes
            // ToDictionary throw.
            var detaildic = dtlList.GroupBy(TempN => TempN.SourceKey).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
            foreach (var detail in detaildic)
            {
                var firstItem = detail.Value.FirstOrDefault();
                var detailParam = new MisAsnSaveDtl();
                detailParam.FEntryID = firstItem.SourceKey;
                detailParam.FQty = detail.Value.Sum(p => p.ActualQty).GetValueOrDefault();
                detailParam.FLOT = new Number { FNumber = firstItem.LotAtt04 };
                // A missing ERP warehouse code is sent as an empty string rather than null.
                detailParam.FSTOCKID = new Number { FNumber = firstItem.ToErpWarehouseCode == null ? "" : firstItem.ToErpWarehouseCode };
                List<BaseSerialSubEntity> FSerialSubEntity = new List<BaseSerialSubEntity>();
                // Whether an item is serial-managed is checked once for the whole group, using the
                // first detail's item. Serials are then taken from every line of the group that
                // has an entry in snDic.
                foreach (var line in detail.Value)
                if (CheckItemIsSnManage(firstItem.ItemId) && snDic.TryGetValue(line.Id, out var sns))
                {
                    foreach (var sn in sns)
                    {
                        var SerialSubEntity = new BaseSerialSubEntity { FSerialNo = sn.SN };
                        FSerialSubEntity.Add(SerialSubEntity);
                    }
                }
                detailParam.FSerialSubEntity = FSerialSubEntity;
                save.FEntity.Add(detailParam);
            }
            var upParams = new UpLoadParam<MisAsnSaveParam>(save);
            // IsDeleteEntry is set to "true" on the request.
            upParams.IsDeleteEntry = "true";
            return upParams;
        }

        /// <summary>
        /// Uploads production material returns in one of two modes chosen by cloudType. Case 0
        /// saves directly. Case 1 pushes from the production BOM and then saves through a nested
        /// UploadExternalSystem call. Other values do nothing.
        /// </summary>
        private void UploadMaterialReturn(int cloudType, List<Asn> asns, double? ErpBatchId = null)
        {
            var Keys = "";
            var logName = "生产退料单保存";
            switch (cloudType)
            {
                case 0:
                    // Serials are fetched once for the Grounding details of all ASNs and shared by
                    // every request built in the loop.
                    List<AsnDetail> details = asns.SelectMany(s => s.AsnDetailList).Where(p => p.AsnState == AsnState.Grounding).ToList();
                    List<double> detailIds = details.Select(TempN => TempN.Id).ToList();
                    var snList = AppRuntime.Service.Resolve<AsnController>().GetAsnSnList(detailIds);
                    Dictionary<double, List<AsnSn>> snDic = snList.GroupBy(p => p.AsnDetailId).ToDictionary(s => s.Key, s => s.ToList());
                    foreach (var item in asns)
                    {
                        var FEntity = item.AsnDetailList.Where(p => p.AsnState == AsnState.Grounding);
                        var ids = string.Join(",", FEntity.Select(TempN => TempN.Id));
                        // The save request is built from all details of the ASN, while the log
                        // records only the Grounding ones.
                        var param = CreatePickMtrlSaveParam(item, snDic);
                        Keys = "PRD_ReturnMtrl";
                        var log = new UploadLog(logName, Keys, item.No, item.Id, ids, ErpBatchId);
                        var ErpLog3 = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys,
                                (int)Erp_Action.Save, log, param);
                        // ERP keys are set from the response code without checking the response
                        // status first.
                        SetPickMtrlErpkey(ErpLog3.ResponseCode, item);
                    }
                    break;
                case 1:
                    List<string> SoNo = new List<string>();
                    details = asns.SelectMany(s => s.AsnDetailList).Where(p => p.AsnState == AsnState.Grounding).ToList();
                    SoNo = details.Select(TempN => TempN.SoNo).ToList();
                    var sodtlInfo = AppRuntime.Service.Resolve<ShippingOrderDetailDao>().GetShippingOrderDetail(SoNo);
                    var sodtldic = sodtlInfo.GroupBy(TempN => new { TempN.ShippingOrderNo, TempN.LineNo }).ToDictionary(TempN => TempN.Key.ShippingOrderNo + TempN.Key.LineNo, TempN => TempN.FirstOrDefault());
                    foreach (var item in asns)
                    {
                        var sorceKeys = new List<string>();
                        var dtlList = item.AsnDetailList.Where(p => p.AsnState == AsnState.Grounding).ToList();
                        // For returns tied to a shipment, each Grounding detail takes its
                        // SourceKey from the matching shipping-order line, and details with no
                        // match are left out. In the other case the SourceKeys of all details are
                        // used, Grounding or not.
                        if (item.IsSourceReturn)
                        {
                            foreach (var dtl in dtlList)
                            {
                                if (sodtldic.TryGetValue(dtl.SoNo + dtl.SoDtlLineNo, out ShippingOrderDetail sod))
                                {
                                    dtl.SourceKey = sod.SourceKey;
                                    sorceKeys.Add(sod.SourceKey);
                                }
                            }
                        }
                        else
                        {
                            sorceKeys = item.AsnDetailList.Select(TempN => TempN.SourceKey).ToList();
                        }

                        var ids = string.Join(",", sorceKeys);
                        var pushParam2 =
                           new
                               PushParam("PRD_ReturnMtrl", ids, null, null);
                        // Each distinct key maps to its repeat count minus one. Keys [A, A, B]
                        // give {A: "1", B: "0"}, while ids keeps both A entries.
                        var castomParams = sorceKeys.GroupBy(p => p).ToDictionary(s => s.Key, s => (s.Count() - 1).ToString());
                        pushParam2.CustomParams = castomParams;

                        // The push starts from the production BOM bill, and its target form is the
                        // production return named in pushParam2.
                        Keys = "PRD_PPBOM";
                        var param = dtlList.Select(TempN => TempN.Id);
                        var Ids1 = string.Join(",", param);
                        var log1 = new UploadLog("生产用料清单下推生产退料单", Keys, item.No, item.Id, Ids1);
                        var ErpLog2 = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys,
                            (int)Erp_Action.Push, log1, pushParam2);
                        var result2 =
                                JsonConvert
                                    .DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(
                                        ErpLog2.ResponseStr);
                        if (result2.Result.ResponseStatus.IsSuccess)
                        {
                            var Deliv = SetPickMtrlErpkey(ErpLog2.ResponseCode, item);
                            var saveAsns = new List<Asn> { item };
                            // After a successful push, the ASN is saved through the router. The
                            // Save action value becomes cloudType, so UploadMaterialReturn runs
                            // the case that equals that value.
                            UploadExternalSystem(saveAsns, OrderType.MaterialReturn, (int)Erp_Action.Save, null, null, ErpBatchId);
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// Builds the production return save request. Details are grouped by ErpKey, and a detail
        /// with no ErpKey forms its own group, for example Id 42 gives the key "#42". Each group
        /// becomes one entry with summed planned and actual quantities.
        /// </summary>
        public virtual UpLoadParam<PickMtrlSaveData> CreatePickMtrlSaveParam(Asn asn, Dictionary<double, List<AsnSn>> snDic)
        {
            var save = new PickMtrlSaveData();
            // FID is the ASN's ErpKey, which the push step stores through SetPickMtrlErpkey.
            save.FID = asn.ErpKey;
            save.FDescription = asn.Remark;
            // The return type comes from the transaction's ERP process name, and reading .Value
            // below throws when no type is found.
            var ReturnType = GetFReturnType(asn.Transaction.ErpProcessName);
            var detaildic = asn.AsnDetailList.GroupBy(TempN => TempN.ErpKey ?? "#" + TempN.Id).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
            foreach (var detail in detaildic)
            {
                var firstItem = detail.Value.FirstOrDefault();
                var detailParam = new FPickMtrlEntry();
                detailParam.FEntryID = firstItem.ErpKey;
                detailParam.FMaterialId = new FMaterialId { FNumber = firstItem.ItemCode };
                // FAPPQty sums the expected quantities of the group, while FQty sums the actual
                // quantities and ignores nulls.
                detailParam.FAPPQty = detail.Value.Sum(TempN => TempN.ExpectQty);
                detailParam.FQty = detail.Value.Sum(p => p.ActualQty).GetValueOrDefault();
                detailParam.FLot = new LOT { FNumber = firstItem.LotAtt04 };
                detailParam.FReturnType = ReturnType.Value;
                detailParam.FReturnReason = new Number { FNumber = asn.Reason };
                detailParam.FStockID = new FStockID { FNumber = firstItem?.ToErpWarehouse?.Code == null ? "" : firstItem?.ToErpWarehouse?.Code };
                detailParam.FEntrtyMemo = firstItem.Remark;
                var SerialSubEntityList = new List<SerialSubEntity>();
                foreach (var firstItemFrom in detail.Value)
                {
                    // Unlike the other-inbound builder, this one checks the serial setting against
                    // each line's own item.
                    if (CheckItemIsSnManage(firstItemFrom.ItemId) && snDic.TryGetValue(firstItemFrom.Id, out var sns))
                    {
                        foreach (var sn in sns)
                        {
                            var SerialSubEntity = new SerialSubEntity();
                            SerialSubEntity.FSerialNo = sn.SN;
                            SerialSubEntityList.Add(SerialSubEntity);
                        }
                    }
                }
                detailParam.FSerialSubEntityList = SerialSubEntityList;
                save.FEntity.Add(detailParam);

            }

            var upParams = new UpLoadParam<PickMtrlSaveData>(save);
            upParams.IsDeleteEntry = "true";
            // This asks the ERP to submit and audit the bill after saving, so this path makes no
            // separate audit call.
            upParams.IsAutoSubmitAndAudit = "True";
            return upParams;
        }

        /// <summary>
        /// Uploads ERP-created finished-goods in-stock ASNs. Case 0 saves and then triggers the
        /// audit step through the router, and case 2 audits. When isCreateMessage has any value,
        /// nothing is sent: the request is only serialized and returned as JSON.
        /// </summary>
        private string UploadFinishedErpWays(int cloudType, List<Asn> Asns, bool? isCreateMessage = null, double? ErpBatchId = null)
        {
            var Keys = "";
            var json = "";
            switch (cloudType)
            {
                case 0:
                    foreach (var Asn in Asns)
                    {
                        Keys = "PRD_INSTOCK";
                        var Ids = string.Join(",", Asn.AsnDetailList.Select(TempN => TempN.Id));
                        var log = new UploadLog("生产入库单上传保存", Keys, Asn.No, Asn.Id, Ids, ErpBatchId);
                        var param = CreateInstrockSaveDataParam(Asn, Asn.SourceKey);
                        // In message mode, json is overwritten on each pass, so the last ASN's
                        // save request is returned.
                        if (isCreateMessage.HasValue)
                        {
                            json = JsonConvert.SerializeObject(param);
                        }
                        else
                        {
                            var ErpLog3 = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys,
                                     (int)Erp_Action.Save, log, param);
                            var resultr =
                                JsonConvert
                                    .DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(
                                        ErpLog3.ResponseStr);
                            if (resultr.Result.ResponseStatus.IsSuccess)
                            {
                                SetAsnErpNo(Asn, ErpLog3.ResponseCode, "PRD_INSTOCK");
                                var saveAsns = new List<Asn> { Asn };
                                // The audit goes through a resolved controller instance rather
                                // than this one. Audit is passed as cloudType, and isCreateMessage
                                // is null so that the audit is actually sent.
                                AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadExternalSystem(saveAsns, OrderType.MakeOrder, (int)Erp_Action.Audit, null, null, ErpBatchId);
                            }
                        }
                    }
                    break;
                // Case 2 builds an audit request for the ASN.
                case 2:
                    foreach (var Asn in Asns)
                    {
                        AuditParam param = CreateAuditParam(Asn, true);
                        var erpBatchIds = Asn.Id;
                        var uploadDetailIds = string.Join(",", Asn.AsnDetailList.Select(TempN => TempN.Id));
                        var logAudit = new UploadLog("生产入库单上传审核", "PRD_INSTOCK", Asn.No, erpBatchIds, uploadDetailIds, ErpBatchId);
                        // In message mode, the first ASN's audit JSON is returned at once and the
                        // remaining ASNs are not processed.
                        if (isCreateMessage.HasValue)
                        {
                            json = JsonConvert.SerializeObject(param);
                            return json;
                        }
                        else
                        {
                            var ErpLogResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload("PRD_INSTOCK",
                                (int)Erp_Action.Audit, logAudit, param);
                            var ErpLogResultRes =
                                JsonConvert
                                    .DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(
                                        ErpLogResult.ResponseStr);
                            if (ErpLogResultRes.Result.ResponseStatus.IsSuccess)
                            {
                                // After the audit, the ERP number is set again from the ASN's
                                // existing SourceKey rather than from a new response code.
                                SetAsnErpNo(Asn, Asn.SourceKey, "PRD_INSTOCK");
                            }
                        }
                    }
                    break;
            }
            // Outside message mode this is an empty string.
            return json;
        }


        /// <summary>
        /// Reads back the finished-goods in-stock bill for ResponseCode and writes its id and bill
        /// number onto the ASN and its details inside one WMS transaction. It returns a map from
        /// detail Id to ErpKey, which holds the earlier keys when the query fails or returns no
        /// rows.
        /// </summary>
        public virtual Dictionary<double, string> SetFinishedInStockErpkey(string ResponseCode, Asn asn)
        {
            ErpUpLoadResult erpUpLoadResult =
                AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes("PRD_INSTOCK", ResponseCode,
                    new FinishedInStock());
            if (erpUpLoadResult.IsSuccess)
            {
                List<FinishedInStock> erpResult = erpUpLoadResult.Result as List<FinishedInStock>;

                if (erpResult.Count > 0)
                {
                    using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                    {
                        asn.ErpKey = ResponseCode;
                        DB.Update<Asn>().Set(TempN => TempN.ErpKey, ResponseCode).Set(TempN => TempN.ErpNo, erpResult?.FirstOrDefault()?.FBILLNO).Where(TempN => TempN.Id == asn.Id).Execute();
                        foreach (var AsnDetail in asn.AsnDetailList)
                        {
                            // Every detail receives the entry id of the first returned row, so all
                            // details of the ASN end up with the same ErpKey.
                            AsnDetail.ErpKey = erpResult.FirstOrDefault()?.FEntity_FEntryID;
                            DB.Update<AsnDetail>().Set(TempN => TempN.ErpKey, AsnDetail.ErpKey).Where(TempN => TempN.Id == AsnDetail.Id).Execute();
                        }
                        tran.Complete();
                    }
                }
            }
            Dictionary<double, string> keys = asn.AsnDetailList.ToDictionary(TempN => TempN.Id, TempN => TempN.ErpKey);
            return keys;
        }

        /// <summary>
        /// Uploads an internally created outsourced material return, one step per cloudType value.
        /// Case 1 pushes from the outsourced BOM, case 0 saves, case 3 submits and case 2 audits.
        /// Each successful step calls the router with the next action value, which moves the ASN
        /// through push, save, submit and audit.
        /// </summary>
        public virtual void UploadOutMaterialReturnByPc(Asn asn, int cloudType, double? ErpBatchId)
        {
            switch (cloudType)
            {
                case 0:
                    var Keys = "SUB_RETURNMTRL";
                    var logName = "PC委外退料单保存";

                    // Only Grounding details go into the save request, and when there are none
                    // nothing is sent.
                    var dtlList = asn.AsnDetailList.Where(s => s.AsnState == AsnState.Grounding).ToList();
                    // Serials are loaded for the whole ASN and then grouped by detail id.
                    var snDic = AppRuntime.Service.Resolve<AsnService>().GetAsnSnByAsnId(asn.Id)
                .GroupBy(p => p.AsnDetailId).ToDictionary(s => s.Key, s => s.ToList());

                    if (dtlList.Any())
                    {
                        var log = new UploadLog(logName, Keys, asn.No, asn.Id, string.Join(",", asn.AsnDetailList.Select(TempN => TempN.Id)), ErpBatchId);
                        var param = CreatePcReturnMaterialAsnSaveParam(asn, dtlList, snDic);
                        var erpLog = AppRuntime.Service.Resolve<IErpUpload>()
                            .ErpUpload(Keys, (int)Erp_Action.Save, log, param);
                        var result = JsonConvert.DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(erpLog.ResponseStr);
                        if (result.Result.ResponseStatus.IsSuccess)
                        {
                            var Deliv = SetOutMaterialReturnErpkey(erpLog.ResponseCode, asn);
                            var saveAsns = new List<Asn> { asn };
                            // A successful save passes the Submit action value as cloudType, so
                            // the router comes back here in the case that equals it.
                            UploadExternalSystem(saveAsns, OrderType.ErpOutMaterialReturn, (int)Erp_Action.Submit, null, null, ErpBatchId);
                        }
                    }
                    break;
                case 1:
                    var settllement = asn.AsnDeliveryDetailList;
                    var details = asn.AsnDetailList.Where(p => p.AsnState == AsnState.Grounding).ToList();
                    var sourceKeys = new List<string>();
                    foreach (var dtl in details)
                    {
                        // Each Grounding detail is linked to its delivery row by line number, and
                        // that row's outsourced bill line supplies the source key. Any link that
                        // is missing adds null to the list.
                        var asnDelivery = settllement.FirstOrDefault(p => p.LineNo == dtl.DeliveryLineNo);
                        sourceKeys.Add(asnDelivery?.OutSourceReturnBill?.OutSourceItemBillDtl?.SourceKey);
                    }
                    // As in the production return, each key maps to its repeat count minus one.
                    // Here, however, the push ids are made distinct.
                    var castomParams = sourceKeys.GroupBy(p => p).ToDictionary(s => s.Key, s => (s.Count() - 1).ToString());
                    var ids = string.Join(",", sourceKeys.Distinct());
                    var pushParam2 =
                       new
                           PushParam("SUB_RETURNMTRL", ids, null, null);
                    pushParam2.CustomParams = castomParams;
                    Keys = "SUB_PPBOM";
                    var deliveryIds = string.Join(",", asn.AsnDeliveryDetailList.Select(TempN => TempN.Id));
                    var log1 = new UploadLog("委外用料清单下推委外退料单", Keys, asn.No, asn.Id, deliveryIds, ErpBatchId);
                    var ErpLog2 = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys,
                        (int)Erp_Action.Push, log1, pushParam2);
                    var result2 =
                            JsonConvert
                                .DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(
                                    ErpLog2.ResponseStr);
                    if (result2.Result.ResponseStatus.IsSuccess)
                    {
                        var Deliv = SetOutMaterialReturnErpkey(ErpLog2.ResponseCode, asn);
                        var saveAsns = new List<Asn> { asn };
                        // A successful push continues with the save step, with the Save value
                        // passed as cloudType.
                        UploadExternalSystem(saveAsns, OrderType.ErpOutMaterialReturn, (int)Erp_Action.Save, null, null, ErpBatchId);
                    }
                    break;
                // Case 2 sends the audit through AsnUploadController, aimed at the bill whose id
                // is the ASN's ErpKey.
                case 2:
                    var Param = new AuditParam
                    {
                        Ids = asn.ErpKey,
                    };
                    var detailIds = string.Join(",", asn.AsnDetailList.Select(TempN => TempN.Id));
                    AppRuntime.Service.Resolve<AsnUploadController>().AsnUploadErpAudit("委外退料单审核", "SUB_RETURNMTRL", asn.No, asn.Id, detailIds, Param, ErpBatchId);
                    break;
                case 3:
                    var Keys3 = "SUB_RETURNMTRL";
                    var Ids = string.Join(",", asn.AsnDetailList.Select(TempN => TempN.Id));
                    var log3 = new UploadLog("委外退料单提交", Keys3, asn.No, asn.Id, Ids, ErpBatchId);
                    // The submit request targets the ERP bill that the save step recorded in
                    // ErpKey.
                    var param3 = CreateSubmitParam(asn.ErpKey);
                    var ErpLog3 = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys3,
                            (int)Erp_Action.Submit, log3, param3);
                    var resultr =
                            JsonConvert
                                .DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(
                                    ErpLog3.ResponseStr);
                    if (resultr.Result.ResponseStatus.IsSuccess)
                    {
                        var Deliv = new List<Asn> { asn };
                        UploadExternalSystem(Deliv, OrderType.ErpOutMaterialReturn, (int)Erp_Action.Audit, null, null, ErpBatchId);//上传审核
                    }
                    break;
            }
        }
    }
}
