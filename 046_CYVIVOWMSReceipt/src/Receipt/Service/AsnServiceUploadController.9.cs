using Newtonsoft.Json;
using Cyvivo.DataSync.ErpUploadExtension.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Enums;
using CYVIVO.Core.InvOrgExt;
using CYVIVO.Core.SynchronousUploadConfigs;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.AsnPurReceiveBillRes;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.PurReceiveBillRes;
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
    public class AsnServiceUploadController : DomainController
    {

        /// <summary>
        /// Each Asn is uploaded on its own, with its own interface log id from
        /// SaveUploadInvTransactionsToInf, so one bill's result cannot be mixed with another's.
        /// Only the result of the last Asn is returned. An empty list returns an empty string.
        /// </summary>
        public virtual string UploadTransactionsToInf<T>(List<T> values, OrderType orderType, int cloudType, TransactionType? transactionType = null, bool? IsSubmit = null, bool? isCreateMessage = null)
        {
            var result = "";

            var list = values as List<Asn>;
            foreach (var item in list)
            {
                List<Asn> values2 = new List<Asn> { item };
                double? Id = AppRuntime.Service.Resolve<IErpUpload>().SaveUploadInvTransactionsToInf(item.No);
                result = UploadExternalSystem(values2, orderType, cloudType, transactionType, isCreateMessage, Id);
            }
            return result;
        }

        /// <summary>
        /// Central dispatcher for every upload step. Callers pass an Erp_Action value cast to int
        /// as cloudType, and each handler reads it as the step to run: 0 save, 1 push, 2 audit, 3
        /// submit. Handlers call back into this method with the next step when a step succeeds, so
        /// one call can run a whole chain such as push, save, submit, audit.
        /// </summary>
        public virtual string UploadExternalSystem<T>(List<T> values, OrderType orderType, int cloudType, TransactionType? transactionType = null, bool? isCreateMessage = null, double? ErpBatchId = null, double? logId = null)
        {
            var IsUpLoadlConfigValue = ConfigService.GetConfig<IsUpLoadlConfigValue>(new SynchronousUploadConfig());
            // When the upload switch in SynchronousUploadConfig is off, nothing is sent, nothing
            // is logged and an empty string is returned.
            if (!IsUpLoadlConfigValue.IsUpLoad) return string.Empty;
            LogManager.Logger.Warn("[{0}]ASN开始上传ERP".L10nFormat(orderType.ToLabel()));
            switch (orderType)
            {
                case OrderType.Po:
                    // A purchase Asn with transactionType STORAGEINTRANSACTION goes to the
                    // stock-in flow. With no transactionType it goes to the receive-notice flow.
                    // Any other transactionType falls through and sends nothing.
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
                    // Receiving-side bills (Internal, APP) are created in the ERP. ERP-sourced
                    // bills are saved back against the ERP bill they came from.
                    var otherInBoundReveiveAsn = OtherInBoundList.Where(TempN => TempN.AsnSource == AsnSource.Internal || TempN.AsnSource == AsnSource.APP).ToList();
                    var otherInBoundErpAsn = OtherInBoundList.Where(TempN => TempN.AsnSource == AsnSource.ErpWay).ToList();
                    if (otherInBoundReveiveAsn.Any())
                        UploadPcOtherIn(cloudType, otherInBoundReveiveAsn, ErpBatchId);
                    if (otherInBoundErpAsn.Any())
                        UploadOtherInErpWays(new List<Asn>(OtherInBoundList), ErpBatchId);
                    break;
                case OrderType.MaterialReturn:
                    var myValues3 = values as List<Asn>;
                    // Asns whose transaction code is TLYY03_SYS are dropped here and never
                    // uploaded as material returns.
                    myValues3 = myValues3.Where(p => p.Transaction.Code != "TLYY03_SYS").ToList();
                    UploadMaterialReturn(cloudType, myValues3);
                    break;
                case OrderType.MakeOrder:
                    var materialValues = values as List<Asn>;
                    // Internal and MES bills go through the finished-goods stock-in push.
                    // ERP-sourced bills are saved against their existing ERP bill.
                    var MakeOrderReveiveAsn = materialValues.Where(TempN => TempN.AsnSource == AsnSource.Internal || TempN.AsnSource == AsnSource.MesWay).ToList();
                    var MakeOrderErpAsn = materialValues.Where(TempN => TempN.AsnSource == AsnSource.ErpWay).ToList();
                    if (MakeOrderErpAsn.Any())
                        UploadFinishedErpWays(cloudType, MakeOrderErpAsn, isCreateMessage, ErpBatchId);
                    if (MakeOrderReveiveAsn.Any())
                    {
                        // The whole input list is passed here, not only the internal and MES
                        // subset.
                        FinishedINSTOCKPush(cloudType, materialValues, ErpBatchId);
                    }
                    break;
                case OrderType.ErpOutMaterialReturn:
                    var myValues2s = values as List<Asn>;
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
                        // Only ERP-sourced transfers are handled. Of those, a direct transfer is
                        // only audited, and only once it is in the Grounding state. A transfer
                        // request goes through the allocate upload.
                        if (item.AsnSource != AsnSource.ErpWay)
                        {

                        }
                        else if (item.Transaction.Name == "直接调拨单" && item.AsnState == AsnState.Grounding)
                        {
                            var audit = new AuditParam
                            {
                                Ids = item.SourceKey,
                            };
                            // The audit log records the Asn detail ids so the log can be traced
                            // back to the receiving lines.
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
        /// Receive-notice chain. Step 1 pushes the purchase order to a receive notice. Step 0 saves
        /// it with the quantities actually received. Step 3 submits it. Step 2 audits it. Each step
        /// starts the next one only after the ERP reports success.
        /// </summary>
        private string UploadPurchaseIn(int cloudType, List<Asn> asns, bool? isCreateMessage = null, double? ErpBatchId = null, double? logId = null)
        {
            var Keys = "";
            var json = "";
            switch (cloudType)
            {
                case 0:
                    foreach (var Asn in asns)
                    {
                        var AsnDtls = Asn.AsnDeliveryDetailList;
                        var DtlIds = string.Join(",", AsnDtls.Select(TempN => TempN.Id));
                        var SaveParam = CreateSaveParam(Asn);
                        Keys = "PUR_ReceiveBill";
                        var saveLog = new UploadLog("收料通知单保存", Keys, Asn.No, Asn.Id, DtlIds, ErpBatchId);
                        // A delivery line that came from an ERP purchase order line and has a
                        // received quantity, but has no receive-notice line key yet, means the
                        // push did not create a line for it. Saving in that state would leave the
                        // line out of the ERP bill. The failure is logged first, and then the
                        // upload is stopped with an exception.
                        if (AsnDtls.Any(p => p.PurchaseOrderDetail != null && p.PurchaseOrderDetail.SourceKey != "" && p.PurchaseOrderDetail.SourceKey != null && p.ReceiveQty > 0 && (p.SourceKey == "" || p.SourceKey == null)))
                        {
                            // In message mode the failure is written against the caller's existing
                            // log entry instead of a new one.
                            if (isCreateMessage.HasValue)
                                saveLog.LogId = logId;
                            AppRuntime.Service.Resolve<IErpUpload>().UpdateFailSysUploadTransLog(saveLog, 0, "存在下推没有生成明细行的送货明细，不允许调用保存接口，请手动处理", JsonConvert.SerializeObject(SaveParam), isCreateMessage.HasValue);
                            throw new ValidationException("存在下推没有生成明细行的送货明细，不允许调用保存接口，请手动处理".L10N());
                        }

                        // When isCreateMessage has any value, including false, only the request
                        // JSON is built and returned. No ERP call is made and the chain does not
                        // continue.
                        if (isCreateMessage.HasValue)
                        {
                            json = JsonConvert.SerializeObject(SaveParam);
                        }
                        else
                        {
                            var ErpLog = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys,
                                    (int)Erp_Action.Save, saveLog, SaveParam);
                            var result =
                                JsonConvert
                                    .DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(
                                        ErpLog.ResponseStr);
                            if (result.Result.ResponseStatus.IsSuccess)
                            {
                                // SetErpkey must run before the submit step, because the submit
                                // uses Asn.SourceKey as the ERP bill id.
                                var Deliv = SetErpkey(ErpLog.ResponseCode, Asn);
                                var saveAsns = new List<Asn> { Asn };
                                // Erp_Action.Submit is passed as cloudType, so the next step is
                                // the submit in case 3.
                                UploadExternalSystem(saveAsns, OrderType.Po, (int)Erp_Action.Submit, null, null, ErpBatchId);
                            }
                        }
                    }
                    break;
                case 1:
                    foreach (var Asn in asns)
                    {
                        var AsnDtls = Asn.AsnDeliveryDetailList;
                        var DtlSrcKeys = new List<string>();
                        foreach (var dtl in AsnDtls)
                        {
                            // Delivery lines with no purchase order line contribute a null entry,
                            // which string.Join writes as an empty item between commas.
                            DtlSrcKeys.Add(dtl?.PurchaseOrderDetail?.SourceKey);
                        }
                        string SrcKeys = string.Join(",", DtlSrcKeys);
                        // The push targets PUR_ReceiveBill using the purchase order line keys as
                        // the source entries.
                        var pushParam =
                           new
                               PushParam("PUR_ReceiveBill", SrcKeys, null, null);
                        Keys = "PUR_PurchaseOrder";
                        var PushIds = string.Join(",", Asn.AsnDeliveryDetailList.Select(TempN => TempN.Id));
                        var pushLog = new UploadLog("采购订单下推收料通知单", Keys, Asn.No, Asn.Id, PushIds, ErpBatchId);
                        if (isCreateMessage.HasValue)
                        {
                            json = JsonConvert.SerializeObject(pushParam);
                        }
                        else
                        {
                            var pushLogResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys,
                            (int)Erp_Action.Push, pushLog, pushParam);
                            var pushLogResultRes =
                                JsonConvert
                                    .DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(
                                        pushLogResult.ResponseStr);
                            if (pushLogResultRes.Result.ResponseStatus.IsSuccess)
                            {
                                // The new receive notice's keys must be written back before the
                                // save step, because CreateSaveParam reads Asn.SourceKey and each
                                // delivery line's SourceKey as the ERP ids.
                                var Deliv = SetErpkey(pushLogResult.ResponseCode, Asn);
                                var saveAsns = new List<Asn> { Asn };
                                UploadExternalSystem(saveAsns, OrderType.Po, (int)Erp_Action.Save, null, null, ErpBatchId);
                            }
                        }
                    }
                    break;
                case 2:
                    foreach (var Asn in asns)
                    {
                        var audits = new List<Asn> { Asn };
                        // The audit returns inside the loop, so only the first Asn in the list is
                        // audited. An empty list returns an empty string.
                        var Results = AsnUplogadAudit(audits, "收料通知单审核", "PUR_ReceiveBill", isCreateMessage, ErpBatchId);
                        return Results;
                    }
                    break;
                case 3:
                    foreach (var Asn in asns)
                    {
                        Keys = "PUR_ReceiveBill";
                        var Ids = string.Join(",", Asn.AsnDeliveryDetailList.Select(TempN => TempN.Id));
                        var log = new UploadLog("收料通知单提交", Keys, Asn.No, Asn.Id, Ids, ErpBatchId);
                        var param =
                        CreateSubmitParam(Asn.SourceKey);
                        if (isCreateMessage.HasValue)
                        {
                            json = JsonConvert.SerializeObject(param);
                        }
                        else
                        {
                            var ErpLog3 = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys,
                                    (int)Erp_Action.Submit, log, param);
                            var result3 =
                                JsonConvert
                                    .DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(
                                        ErpLog3.ResponseStr);
                            if (result3.Result.ResponseStatus.IsSuccess)
                            {
                                var saveAsns = new List<Asn> { Asn };
                                UploadExternalSystem(saveAsns, OrderType.Po, (int)Erp_Action.Audit, null, null, ErpBatchId);
                            }
                        }

                    }
                    break;
            }
            return json;
        }

        /// <summary>
        /// Builds the save request for a receive notice. FID and FEntryID point at the bill and
        /// lines that the push created, so the ERP updates those lines instead of adding new ones.
        /// Lines with no received quantity are left out, and IsDeleteEntry "true" lets the ERP drop
        /// them. Submit and audit are not done automatically here; they are separate chain steps.
        /// </summary>
        public virtual UpLoadParam<AsnSaveData> CreateSaveParam(Asn asn)
        {
            var aList = asn.AsnDetailList;
            var save = new AsnSaveData();
            save.FID = asn.SourceKey;
            save.F_evtatro_MOMSHTZD = asn.No;

            foreach (var item in asn.AsnDeliveryDetailList)
            {
                // The quantity is taken per delivery line only. A line with zero or negative
                // ReceiveQty is skipped.
                decimal Qty = 0;
                Qty += item.ReceiveQty;
                if (Qty > 0)
                {
                    var dtls = new FDetailEntityItem();
                    dtls.FEntryID = item.SourceKey;
                    // The material code is sent only for lines without a purchase order line.
                    // Linked lines take their material from the pushed entry.
                    if (!item.PurchaseOrderDetailId.HasValue)
                    {
                        dtls.FMaterialId = new FMaterialId { FNumber = item.ItemCode };
                    }
                    dtls.FStockID = new FStockID { FNumber = item?.ToErpWarehouse?.Code == null ? "" : item?.ToErpWarehouse?.Code };
                    dtls.FGiveAway = item.IsGift;//是否赠品
                    dtls.FActReceiveQty = Qty;//实收数量
                    // Actual received and actual arrived quantities are both the received
                    // quantity.
                    dtls.FActlandQty = Qty;//实到数量
                    dtls.FDescription = item.FEntryNote;
                    dtls.FExpiryDate = GetFExpiryDate(item.Item);//有效期至
                    // Asn details are linked to a delivery line by DeliveryLineNo. The lot number
                    // comes from the first matching detail.
                    var ol = aList.Where(TempN => TempN.DeliveryLineNo == item.LineNo).AsEnumerable();
                    var odl = ol.FirstOrDefault();
                    if (odl != null && odl.LotAtt04.IsNotEmpty())
                    {
                        dtls.FLot = new Number
                        {
                            FNumber = odl.LotAtt04
                        };
                    }

                    // Quantities are summed per storage location name and written as "name-qty"
                    // joined by ";". For example, details of 5 in A1 and 3 in B2 give "A1-5;B2-3".
                    var entityList = ol.GroupBy(p => p.ReceiveStorageLocation.Name).Select(p => new { name = p.Key, S = p.Sum(g => g.ActualQty) }).ToList();
                    string str = string.Join(";", entityList.Select(person => String.Format("{0}-{1}", person.name, person.S)).ToList());
                    dtls.F_evtatro_SLWZ = str;

                    save.FDetailEntity.Add(dtls);
                }
            }
            var upParam = new UpLoadParam<AsnSaveData>(save);
            // Auto submit and audit is switched off because the chain submits and audits in its
            // own steps.
            upParam.IsAutoSubmitAndAudit = "false";
            upParam.IsDeleteEntry = "true";
            return upParam;
        }

        /// <summary>
        /// 获取到效期至
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public virtual string GetFExpiryDate(Core.Items.Item item)
        {
            // Returns an empty string when the item has no stock data or no shelf life.
            var str = string.Empty;
            var itemModel = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(item.Id);
            if (itemModel != null)
            {
                if (itemModel.ShelfLife.HasValue)
                {
                    // The expiry date is counted from the moment of upload, not from the receipt
                    // or production date.
                    str = AppRuntime.Service.Resolve<ItemExtController>().ComputeEndDate(itemModel, DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            return str;
        }

        /// <summary>
        /// Reads the receive notice back from the ERP and stores its keys. The bill id goes into
        /// Asn.SourceKey and the bill number into ErpNo. Each delivery line's entry id goes into
        /// the delivery line and into the Asn details with the same DeliveryLineNo. Returns
        /// delivery line id to entry id, and the map is returned even when the read fails.
        /// </summary>
        public virtual Dictionary<double, string> SetErpkey(string ResponseCode, Asn asn)
        {
            ErpUpLoadResult erpUpLoadResult =
                AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes("PUR_ReceiveBill", ResponseCode,
                    new PurReceiveBillRes());
            if (erpUpLoadResult.IsSuccess)
            {
                List<PurReceiveBillRes> erpResult = erpUpLoadResult.Result as List<PurReceiveBillRes>;

                // Nothing is written when the ERP returns no rows. The IQC keys below are still
                // refreshed whenever the read itself succeeds.
                if (erpResult.Count > 0)
                {
                    asn.SourceKey = ResponseCode;
                    DB.Update<Asn>().Set(TempN => TempN.SourceKey, ResponseCode).Set(TempN => TempN.ErpNo, erpResult?.First().FBillNo).Where(TempN => TempN.Id == asn.Id).Execute();

                    foreach (var deliv in asn.AsnDeliveryDetailList)
                    {
                        var first = new PurReceiveBillRes();
                        if (!deliv.PurchaseOrderDetailId.HasValue)
                        {
                            // Lines without a purchase order line, such as gifts, have no link
                            // key. They are matched by gift flag, expected quantity and material
                            // code, all compared as strings. If two lines agree on all three, both
                            // get the first matching entry.
                            first = erpResult.Where(TempN => TempN.FGiveAway == deliv.IsGift.ToString() && TempN.FActReceiveQty == deliv.ExpectQty.ToString() && TempN.FMaterialId__FNumber == deliv.ItemCode).FirstOrDefault();
                            deliv.SourceKey = first?.FDetailEntity_Fentryid;

                        }
                        else
                        {
                            // Lines that have a purchase order line are matched by the ERP link to
                            // that purchase order entry.
                            first = erpResult.Where(TempN => TempN.FDetailEntity_Link_FSId == deliv.PurchaseOrderDetail.SourceKey).FirstOrDefault();
                            deliv.SourceKey = first?.FDetailEntity_Fentryid;

                        }

                        // A line with no match gets a null SourceKey. This clears any earlier key.
                        DB.Update<AsnDeliveryDetail>().Set(TempN => TempN.SourceKey, deliv.SourceKey).Where(TempN => TempN.Id == deliv.Id).Execute();

                        DB.Update<AsnDetail>().Set(TempN => TempN.SourceKey, deliv.SourceKey).Where(TempN => TempN.AsnId == deliv.AsnId && TempN.DeliveryLineNo == deliv.LineNo).Execute();
                    }
                }

                // IQC inspection records must run after the keys above are set, because they copy
                // the bill id and the line keys.
                SetAsnIqcInspectionErpkey(asn);
            }

            Dictionary<double, string> keys = asn.AsnDeliveryDetailList.ToDictionary(TempN => TempN.Id, TempN => TempN.SourceKey);
            return keys;
        }

        /// <summary>
        /// 刷新收料通明细行ID
        /// </summary>
        public virtual void SetAsnIqcInspectionErpkey(Asn asn)
        {
            var asnDetails = asn.AsnDetailList;
            var deliveryDetails = asn.AsnDeliveryDetailList;
            var detailIds = asnDetails.Select(TempN => TempN.Id).ToList();
            var asnIqcInspections = AppRuntime.Service.Resolve<AsnIqcInspectionController>()
                .GetAsnIqcInspections(detailIds)
                .GroupBy(TempN => TempN.AsnDetailId).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
            foreach (var item in asnDetails)
            {
                if (asnIqcInspections.TryGetValue(item.Id, out var asnIqcInspection))
                {
                    foreach (var model in asnIqcInspection)
                    {
                        // The inspection's detail is mapped to its delivery line through
                        // DeliveryLineNo. A detail with no delivery line gets a null entry id.
                        var deliveryDetail = deliveryDetails.Where(TempN => TempN.LineNo == item.DeliveryLineNo).FirstOrDefault();
                        model.FSrcInterId = asn?.SourceKey;
                        model.FSrcEntryId = deliveryDetail?.SourceKey;
                        RepositoryFactory.Save(model);
                    }
                }
            }
        }

        /// <summary>
        /// Purchase stock-in chain. Step 1 pushes the receive notice to a stock-in bill. Step 0
        /// saves the put-away quantities with auto submit and audit. Steps 2 and 3 do nothing.
        /// </summary>
        private string UploadPurchaseInStorage(int cloudType, List<Asn> asns, bool? isCreateMessage, double? ErpBatchId)
        {
            var Keys = "";
            var json = "";
            switch (cloudType)
            {
                case 0:
                    foreach (var Asn in asns)
                    {
                        Keys = "STK_InStock";
                        var Ids = string.Join(",", Asn.AsnDetailList.Select(TempN => TempN.Id));
                        var detailIds = Asn.AsnDetailList.Select(TempN => TempN.Id).ToList();
                        var log = new UploadLog("采购入库单保存", Keys, Asn.No, Asn.Id, Ids, ErpBatchId);
                        //取对应的序列号
                        var snDic = AppRuntime.Service.Resolve<AsnController>().GetAsnSnList(detailIds)
                        .Where(TempN => TempN.GroudingConfirm == true)
                        .GroupBy(TempN => TempN.AsnDetailId)
                        .ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());

                        var param =
                          CreateInStockSaveParam(Asn, snDic);
                        var ErpLog3 = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys,
                                 (int)Erp_Action.Save, log, param);
                        var resultr =
                            JsonConvert
                                .DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(
                                    ErpLog3.ResponseStr);
                        if (resultr.Result.ResponseStatus.IsSuccess)
                        {
                            // The keys were stored by the push step. Calling this again refreshes
                            // ErpKey, the bill number and the line keys from the bill as it stands
                            // now.
                            SetAsnDetaiErpkey(Asn.ErpKey, Asn);
                        }

                    }
                    break;
                case 1:
                    foreach (var Asn in asns)
                    {
                        // The source keys come from the delivery lines, which hold the
                        // receive-notice entry ids set by SetErpkey.
                        List<string> keys = Asn.AsnDeliveryDetailList.Select(TempN => TempN.SourceKey).ToList();
                        var Ids = string.Join(",", keys);
                        var pushParam2 =
                          new
                              PushParam("STK_InStock", Ids, null, null);
                        Keys = "PUR_ReceiveBill";
                        var Ids1 = string.Join(",", Asn.AsnDetailList.Select(TempN => TempN.Id));
                        // This push log is written without the batch id.
                        var log1 = new UploadLog("收料通知单下推采购入库单", Keys, Asn.No, Asn.Id, Ids1, null);
                        if (isCreateMessage.HasValue)
                        {
                            json = JsonConvert.SerializeObject(pushParam2);
                        }
                        else
                        {
                            var ErpLog2 = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys,
                                (int)Erp_Action.Push, log1, pushParam2);
                            var result2 =
                                JsonConvert
                                    .DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(
                                        ErpLog2.ResponseStr);
                            if (result2.Result.ResponseStatus.IsSuccess)
                            {
                                var Deliv = SetAsnDetaiErpkey(ErpLog2.ResponseCode, Asn);
                                var saveAsns = new List<Asn> { Asn };
                                // The STORAGEINTRANSACTION type routes the follow-up save back
                                // into this method instead of the receive-notice flow.
                                UploadExternalSystem(saveAsns, OrderType.Po, (int)Erp_Action.Save, TransactionType.STORAGEINTRANSACTION, null, ErpBatchId);
                            }
                        }
                    }
                    break;
                case 2:
                    break;
                case 3:
                    break;
            }
            return json;
        }

        /// <summary>
        /// Builds the purchase stock-in save request. Details with no put-away quantity are left
        /// out. The remaining details are grouped by ErpKey, so details that share one stock-in
        /// entry become one entry with their quantities summed. For example, 4 and 6 give FRealQty
        /// 10. Lot and warehouse come from the first detail in each group. Serial numbers are sent
        /// only for items under serial management.
        /// </summary>
        public virtual UpLoadParam<InStockEntrySaveData> CreateInStockSaveParam(Asn asn, Dictionary<double, List<AsnSn>> snDic)
        {
            var save = new InStockEntrySaveData();
            save.FID = asn.ErpKey;
            var detailList = asn.AsnDetailList.Where(TempN => TempN.GroundingQty > 0).ToList();
            var detailDic = detailList.GroupBy(TempN => TempN.ErpKey).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
            foreach (var item in detailDic)
            {
                var items = item.Value;
                var firstItem = items.FirstOrDefault();
                var FEntryID = item.Key;
                var FRealQty = item.Value.Sum(TempN => TempN.GroundingQty);
                var dtls = new FInStockEntry();
                dtls.FEntryID = FEntryID;
                dtls.FRealQty = FRealQty;
                dtls.FLot = new LOT { FNumber = firstItem?.LotAtt04 };
                // With no ERP warehouse an empty code is sent instead of null.
                dtls.FStockID = new FStockID { FNumber = firstItem != null && firstItem?.ToErpWarehouse?.Code != null ? firstItem?.ToErpWarehouse?.Code : "" };

                List<BaseSerialSubEntity> FSerialSubEntity = new List<BaseSerialSubEntity>();
                foreach (var detail in items)
                {
                    //判断序列号启用
                    if (CheckItemIsSnManage(detail.ItemId) && snDic.TryGetValue(detail.Id, out var sns))
                    {
                        foreach (var sn in sns)
                        {
                            var SerialSubEntity = new BaseSerialSubEntity { FSerialNo = sn.SN };
                            FSerialSubEntity.Add(SerialSubEntity);
                        }
                    }
                }
                dtls.FSerialSubEntity = FSerialSubEntity;
                save.FInStockEntry.Add(dtls);
            }

            var upParams = new UpLoadParam<InStockEntrySaveData>(save);
            // The ERP submits and audits this bill itself, so no later chain step is needed.
            upParams.IsAutoSubmitAndAudit = "true";
            return upParams;
        }

        /// <summary>
        /// Reads the stock-in bill and stores its id and bill number on the Asn. Each detail is
        /// given the stock-in entry whose link points at the detail's delivery line key. All writes
        /// run in one WMS transaction, so a failure leaves none of them. Returns detail id to
        /// ErpKey.
        /// </summary>
        public virtual Dictionary<double, string> SetAsnDetaiErpkey(string ResponseCode, Asn asn)
        {
            ErpUpLoadResult erpUpLoadResult =
                AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes("STK_InStock", ResponseCode,
                    new PuInStockBillRes());
            if (erpUpLoadResult.IsSuccess)
            {
                List<PuInStockBillRes> erpResult = erpUpLoadResult.Result as List<PuInStockBillRes>;

                if (erpResult.Count > 0)
                {
                    using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                    {
                        asn.ErpKey = ResponseCode;
                        asn.ErpNoAttr1 = erpResult.First().FBillNo;
                        RepositoryFactory.Save(asn);
                        foreach (var item in asn.AsnDetailList)
                        {
                            {
                                // A detail is tied to its delivery line by both item and
                                // DeliveryLineNo. A detail with no such delivery line keeps its
                                // current ErpKey.
                                var deliv = asn.AsnDeliveryDetailList.Where(TempN => TempN.ItemId == item.ItemId && TempN.LineNo == item.DeliveryLineNo).FirstOrDefault();
                                if (deliv != null)
                                {
                                    var s1 = erpResult.Where(TempN => TempN.FInStockEntry_Link_FSId == deliv.SourceKey).FirstOrDefault();
                                    // With no linked entry the detail's ErpKey is cleared to null.
                                    item.ErpKey = s1?.FInStockEntry_Fentryid;
                                    RepositoryFactory.Save(item);
                                }
                            }
                        }
                        tran.Complete();
                    }
                }
            }

            Dictionary<double, string> keys = asn.AsnDetailList.ToDictionary(TempN => TempN.Id, TempN => TempN.ErpKey);
            return keys;
        }

        /// <summary>
        /// Single-detail variant. The detail gets the first entry of the bill, not one matched by
        /// link. The inventory transactions of that detail are given the bill number and entry id
        /// in memory only; this method does not save them.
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
                    using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                    {
                        var asn = asnDetail.Asn;
                        asn.ErpKey = ResponseCode;
                        asn.ErpNoAttr1 = erpResult.First().FBillNo;
                        RepositoryFactory.Save(asn);
                        var item = erpResult.FirstOrDefault();
                        asnDetail.ErpKey = item?.FInStockEntry_Fentryid;
                        asnDetail.SapVoucher = item.FBillNo;
                        RepositoryFactory.Save(asnDetail);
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
        /// Sales returns are saved and then audited one Asn at a time. Asns with no details in
        /// Grounding are skipped, so a partly received return only sends the lines already put
        /// away.
        /// </summary>
        private void UploadSaleReturn(List<Asn> AsnList, double? ErpBatchId = null)
        {
            var Keys = "SAL_RETURNSTOCK";
            var LogName = "销售退货单保存";
            foreach (var Asn in AsnList)
            {
                var currAsnGroundingDetails = Asn.AsnDetailList.Where(s => s.AsnState == AsnState.Grounding).ToList();
                if (!currAsnGroundingDetails.Any()) continue;
                // The log lists every detail id of the Asn, while the request holds only the
                // Grounding details.
                var log = new UploadLog(LogName, Keys, Asn.No, Asn.Id, string.Join(",", Asn.AsnDetailList.Select(TempN => TempN.Id)), ErpBatchId);
                var detailIds = currAsnGroundingDetails.Select(TempN => TempN.Id).ToList();
                var snDic = AppRuntime.Service.Resolve<AsnController>().GetAsnSnList(detailIds)
                        .GroupBy(TempN => TempN.AsnDetailId)
                        .ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
                var param = CreateReturnStockAsnSaveParam(Asn, currAsnGroundingDetails, snDic);
                var ErpLog3 = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys, (int)Erp_Action.Save, log, param);
                var resultr = JsonConvert.DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(ErpLog3.ResponseStr);
                if (resultr.Result.ResponseStatus.IsSuccess)
                {
                    // The bill number has to be stored before the audit, which then writes it
                    // again from the audit response.
                    SetAsnErpNo(Asn, ErpLog3.ResponseCode, "SAL_RETURNSTOCK");
                    var audits = new List<Asn> { Asn };
                    AsnUplogadAudit(audits, "销售退货上传审核", "SAL_RETURNSTOCK", null, ErpBatchId);
                }
            }
        }

        /// <summary>
        /// Builds a save request against the ERP-sourced return bill. Details are grouped by
        /// SourceKey, so details on one source line become one entry with their quantities summed.
        /// A null ActualQty counts as 0. Serial numbers are taken only from the first detail in
        /// each group.
        /// </summary>
        public virtual UpLoadParam<ReturnStockAsnSaveParam> CreateReturnStockAsnSaveParam(Asn asn, List<AsnDetail> dtlList, Dictionary<double, List<AsnSn>> snDic)
        {
            var save = new ReturnStockAsnSaveParam();
            var detaildic = dtlList.GroupBy(TempN => TempN.SourceKey).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
            save.FID = asn.SourceKey;
            foreach (var detail in detaildic)
            {
                var firstItem = detail.Value.FirstOrDefault();
                var detailParam = new ReturnStockAsnSaveDtl();
                detailParam.FEntryID = firstItem.SourceKey;
                detailParam.FQty = detail.Value.Sum(p => p.ActualQty).GetValueOrDefault();
                detailParam.FLOT = new Number { FNumber = firstItem.LotAtt04 };
                detailParam.FSTOCKID = new Number { FNumber = firstItem.ToErpWarehouseCode == null ? "" : firstItem.ToErpWarehouseCode };
                List<BaseSerialSubEntity> FSerialSubEntity = new List<BaseSerialSubEntity>();
                if (CheckItemIsSnManage(firstItem.ItemId) && snDic.TryGetValue(firstItem.Id, out var sns))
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
            var upParams = new UpLoadParam<ReturnStockAsnSaveParam>(save);
            // IsDeleteEntry "true" lets the ERP drop lines of the bill that are not in this
            // request.
            upParams.IsDeleteEntry = "true";
            return upParams;
        }

        /// <summary>
        /// Creates new miscellaneous inbound bills for receiving-side Asns. Only step 0 does
        /// anything.
        /// </summary>
        private void UploadPcOtherIn(int cloudType, List<Asn> asns, double? ErpBatchId)
        {
            string Keys = "";
            switch (cloudType)
            {
                case 0:
                    foreach (var Asn in asns)
                    {
                        Keys = "STK_MISCELLANEOUS";
                        var LogName = "其他入库单上传";
                        var currAsnGroundingDetails = Asn.AsnDetailList.Where(s => s.AsnState == AsnState.Grounding).ToList();
                        // An Asn with no Grounding details ends the whole loop with return, so
                        // later Asns in the list are not uploaded either.
                        if (!currAsnGroundingDetails.Any()) return;
                        var detailIds = currAsnGroundingDetails.Select(TempN => TempN.Id).ToList();
                        var snDic = AppRuntime.Service.Resolve<AsnController>().GetAsnSnList(detailIds)
                        .GroupBy(TempN => TempN.AsnDetailId).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
                        var param = CreateAsnUpLoadParam(Asn, currAsnGroundingDetails, snDic);
                        var log = new UploadLog(LogName, Keys, Asn.No, Asn.Id, string.Join(",", currAsnGroundingDetails.Select(TempN => TempN.Id)), ErpBatchId);
                        var ErpLog = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys, (int)Erp_Action.Save, log, param);
                        var result =
                            JsonConvert
                                .DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(
                                    ErpLog.ResponseStr);
                        if (result.Result.ResponseStatus.IsSuccess)
                        {
                            SetAsnErpNo(Asn, ErpLog.ResponseCode, "STK_MISCELLANEOUS");
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds a new miscellaneous inbound bill, not an update, so it has no FID. The owner is
        /// the shipper when the shipper code is set and is not "*"; otherwise it is the inventory
        /// organisation's external id. The Asn's transaction code goes into the business type
        /// field.
        /// </summary>
        public virtual UpLoadParam<MisAsnCreateParam> CreateAsnUpLoadParam(Asn Asn, List<AsnDetail> dtlList, Dictionary<double, List<AsnSn>> snDic)
        {
            var asn = new MisAsnCreateParam();
            var invOrgCode = AppRuntime.Service.Resolve<InvOrgExtController>().GetExternalId();
            var dtl = new List<MisAsnCreateDtl>();
            var WhenceCode = Asn.Transaction.Code;
            asn.FStockOrgId = new Number { FNumber = AppRuntime.Service.Resolve<InvOrgExtController>().GetExternalId() };
            asn.FBillTypeID = new Number { FNumber = "QTRKD01_SYS" };
            asn.FDate = Asn.UpdateDate.ToString();
            asn.FStockDirect = "GENERAL";
            asn.FDEPTID = new Number { FNumber = Asn.Enterprise?.Code };
            if (Asn.ShipperCode.IsNotEmpty() && Asn.ShipperCode != "*")
            {
                asn.FOWNERID = new Number { FNumber = Asn.ShipperCode };
            }
            else
            {
                asn.FOWNERID = new Number { FNumber = invOrgCode };
            }
            asn.F_EVTATRO_QTCRKDYWLX = new Number { FNumber = WhenceCode };
            foreach (var item in dtlList)
            {
                var asnDtl = new MisAsnCreateDtl()
                {
                    FSTOCKID = new Number { FNumber = item.ToErpWarehouse.Code },
                    FMATERIALID = new Number { FNumber = item.Item.Code },
                    FQty = item.ActualQty.Value,
                    FLOT = new Number { FNumber = item.LotAtt04 },
                    FEntryNote = item.Remark,
                };
                List<BaseSerialSubEntity> FSerialSubEntity = new List<BaseSerialSubEntity>();
                if (CheckItemIsSnManage(item.ItemId) && snDic.TryGetValue(item.Id, out var sns))
                {
                    foreach (var sn in sns)
                    {
                        var SerialSubEntity = new BaseSerialSubEntity { FSerialNo = sn.SN };
                        FSerialSubEntity.Add(SerialSubEntity);
                    }
                }
                asnDtl.FSerialSubEntity = FSerialSubEntity;
                dtl.Add(asnDtl);
            }
            asn.FEntity = dtl;
            var upParams = new UpLoadParam<MisAsnCreateParam>(asn);
            // The ERP submits and audits this bill on save.
            upParams.IsAutoSubmitAndAudit = "true";
            return upParams;
        }

        /// <summary>
        /// Saves ERP-sourced miscellaneous inbound bills one by one. Only the bills that saved
        /// successfully are audited, all together after the loop.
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
                var log = new UploadLog(LogName, Keys, asn1.No, asn1.Id, string.Join(",", asn1.AsnDetailList.Select(TempN => TempN.Id)), ErpBatchId);
                var detailIds = currAsnGroundingDetails.Select(TempN => TempN.Id).ToList();
                var snDic = AppRuntime.Service.Resolve<AsnController>().GetAsnSnList(detailIds)
                        .GroupBy(TempN => TempN.AsnDetailId).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
                var param = CreateMisAsnSaveParam(asn1, currAsnGroundingDetails, snDic);
                var ErpLog3 = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys,
                                    (int)Erp_Action.Save, log, param);
                var resultr =
                    JsonConvert
                        .DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(
                            ErpLog3.ResponseStr);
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
        /// summed with null as 0, and serial numbers come from the first detail of each group.
        /// </summary>
        public virtual UpLoadParam<MisAsnSaveParam> CreateMisAsnSaveParam(Asn asn, List<AsnDetail> dtlList, Dictionary<double, List<AsnSn>> snDic)
        {
            var save = new MisAsnSaveParam();
            save.FID = asn.SourceKey;
            var detaildic = dtlList.GroupBy(TempN => TempN.SourceKey).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
            foreach (var detail in detaildic)
            {
                var firstItem = detail.Value.FirstOrDefault();
                var detailParam = new MisAsnSaveDtl();
                detailParam.FEntryID = firstItem.SourceKey;
                detailParam.FQty = detail.Value.Sum(p => p.ActualQty).GetValueOrDefault();
                detailParam.FLOT = new Number { FNumber = firstItem.LotAtt04 };
                detailParam.FSTOCKID = new Number { FNumber = firstItem.ToErpWarehouseCode == null ? "" : firstItem.ToErpWarehouseCode };
                List<BaseSerialSubEntity> FSerialSubEntity = new List<BaseSerialSubEntity>();
                if (CheckItemIsSnManage(firstItem.ItemId) && snDic.TryGetValue(firstItem.Id, out var sns))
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
            upParams.IsDeleteEntry = "true";
            return upParams;
        }

        /// <summary>
        /// Production material return. Step 1 pushes the production BOM to a return bill and then
        /// runs step 0. Step 0 saves the quantities with auto submit and audit.
        /// </summary>
        private void UploadMaterialReturn(int cloudType, List<Asn> asns, double? ErpBatchId = null)
        {
            var Keys = "";
            var logName = "生产退料单保存";
            switch (cloudType)
            {
                case 0:
                    // Serial numbers are loaded once for the Grounding details of all Asns
                    // together.
                    List<AsnDetail> details = asns.SelectMany(s => s.AsnDetailList).Where(p => p.AsnState == AsnState.Grounding).ToList();
                    List<double> detailIds = details.Select(TempN => TempN.Id).ToList();
                    var snList = AppRuntime.Service.Resolve<AsnController>().GetAsnSnList(detailIds);
                    Dictionary<double, List<AsnSn>> snDic = snList.GroupBy(p => p.AsnDetailId).ToDictionary(s => s.Key, s => s.ToList());
                    foreach (var item in asns)
                    {
                        var FEntity = item.AsnDetailList.Where(p => p.AsnState == AsnState.Grounding);
                        var ids = string.Join(",", FEntity.Select(TempN => TempN.Id));
                        var param = CreatePickMtrlSaveParam(item, snDic);
                        Keys = "PRD_ReturnMtrl";
                        var log = new UploadLog(logName, Keys, item.No, item.Id, ids, ErpBatchId);
                        var ErpLog3 = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys,
                                (int)Erp_Action.Save, log, param);
                        // The save result is not checked before the keys are read back.
                        SetPickMtrlErpkey(ErpLog3.ResponseCode, item);
                    }
                    break;
                case 1:
                    List<string> SoNo = new List<string>();
                    details = asns.SelectMany(s => s.AsnDetailList).Where(p => p.AsnState == AsnState.Grounding).ToList();
                    // For a return tied to a source issue, the keys come from the shipping order
                    // lines. These are matched on order number plus line number, joined as one
                    // string. For example, "SO1" with line 2 gives "SO12".
                    SoNo = details.Select(TempN => TempN.SoNo).ToList();
                    var sodtlInfo = AppRuntime.Service.Resolve<ShippingOrderDetailDao>().GetShippingOrderDetail(SoNo);
                    var sodtldic = sodtlInfo.GroupBy(TempN => new { TempN.ShippingOrderNo, TempN.LineNo }).ToDictionary(TempN => TempN.Key.ShippingOrderNo + TempN.Key.LineNo, TempN => TempN.FirstOrDefault());
                    foreach (var item in asns)
                    {
                        var sorceKeys = new List<string>();
                        var dtlList = item.AsnDetailList.Where(p => p.AsnState == AsnState.Grounding).ToList();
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
                            // A return with no source issue uses the details' stored SourceKeys.
                            // These include details that are not in Grounding.
                            sorceKeys = item.AsnDetailList.Select(TempN => TempN.SourceKey).ToList();
                        }

                        var ids = string.Join(",", sorceKeys);
                        var pushParam2 =
                           new
                               PushParam("PRD_ReturnMtrl", ids, null, null);
                        // Per-key custom parameter, sent as a string, holding the number of
                        // repeats beyond the first. For example, keys k1,k1,k2 give k1 "1" and k2
                        // "0".
                        var castomParams = sorceKeys.GroupBy(p => p).ToDictionary(s => s.Key, s => (s.Count() - 1).ToString());
                        pushParam2.CustomParams = castomParams;

                        Keys = "PRD_PPBOM";
                        var param = dtlList.Select(TempN => TempN.Id);
                        var Ids1 = string.Join(",", param);
                        // This push log is written without the batch id.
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
                            // Erp_Action.Save as cloudType runs the save in case 0 for this single
                            // Asn.
                            UploadExternalSystem(saveAsns, OrderType.MaterialReturn, (int)Erp_Action.Save, null, null, ErpBatchId);
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// Reads the return bill and stores its id and number on the Asn. Details are grouped by
        /// SourceKey and matched to ERP entries that come from that source entry. Keys are given in
        /// order only when the group and the entries have the same count. Otherwise that group is
        /// left unchanged.
        /// </summary>
        public virtual Dictionary<double, string> SetPickMtrlErpkey(string ResponseCode, Asn asn)
        {
            ErpUpLoadResult erpUpLoadResult =
                AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes("PRD_ReturnMtrl", ResponseCode, new PickMtrlRes());
            if (erpUpLoadResult.IsSuccess)
            {
                List<PickMtrlRes> erpResult = erpUpLoadResult.Result as List<PickMtrlRes>;
                if (erpResult.Count > 0)
                {
                    using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                    {
                        asn.ErpKey = ResponseCode;
                        DB.Update<Asn>().Set(TempN => TempN.ErpKey, ResponseCode).Set(TempN => TempN.ErpNo, erpResult.First().FBillNo).Where(TempN => TempN.Id == asn.Id).Execute();
                        var dtlGroup = asn.AsnDetailList.GroupBy(TempN => TempN.SourceKey).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
                        foreach (var d in dtlGroup)
                        {
                            var erpr = erpResult.Where(s => s.FEntrySrcEnteryId == d.Key).ToList();
                            if (erpr.Count == d.Value.Count)
                            {
                                var i = 0;
                                foreach (var asnDtl in d.Value)
                                {
                                    asnDtl.ErpKey = erpr[i]?.FEntity_FEntryID;
                                    DB.Update<AsnDetail>().Set(TempN => TempN.ErpKey, asnDtl.ErpKey).Where(TempN => TempN.Id == asnDtl.Id).Execute();
                                    i++;
                                }
                            }
                        }

                        tran.Complete();
                    }
                }
            }

            Dictionary<double, string> keys = asn.AsnDetailList.ToDictionary(TempN => TempN.Id, TempN => TempN.ErpKey);
            return keys;
        }

        /// <summary>
        /// Builds the return save request. Details are grouped by ErpKey, and each group becomes
        /// one entry. FAPPQty is the sum of the expected quantities, and FQty is the sum of the
        /// actual quantities with null as 0.
        /// </summary>
        public virtual UpLoadParam<PickMtrlSaveData> CreatePickMtrlSaveParam(Asn asn, Dictionary<double, List<AsnSn>> snDic)
        {
            var save = new PickMtrlSaveData();
            save.FID = asn.ErpKey;
            save.FDescription = asn.Remark;
            // The return type is read from the transaction's ErpProcessName, which must be a
            // positive integer.
            var ReturnType = GetFReturnType(asn.Transaction.ErpProcessName);
            var detaildic = asn.AsnDetailList.GroupBy(TempN => TempN.ErpKey).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
            foreach (var detail in detaildic)
            {
                var firstItem = detail.Value.FirstOrDefault();
                var detailParam = new FPickMtrlEntry();
                detailParam.FEntryID = detail.Key;
                detailParam.FMaterialId = new FMaterialId { FNumber = firstItem.ItemCode };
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
            // The ERP submits and audits this bill on save.
            upParams.IsAutoSubmitAndAudit = "True";
            return upParams;
        }

        /// <summary>
        /// Returns null for text that is not a whole number and for zero or negative values.
        /// </summary>
        public virtual int? GetFReturnType(string ErpProcessName)
        {
            if (int.TryParse(ErpProcessName, out int FReturnType))
            {
                if (FReturnType > 0)
                    return FReturnType;
            }
            return null;
        }

        /// <summary>
        /// ERP-sourced finished-goods stock-in. Step 0 saves the warehouses onto the existing bill
        /// and then runs step 2. Step 2 audits with IsUserModelInit set to true.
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
                        // The ERP bill id is Asn.SourceKey here, not ErpKey.
                        var param = CreateInstrockSaveDataParam(Asn, Asn.SourceKey);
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
                                // Resolving the controller through the container lets overrides of
                                // UploadExternalSystem take effect.
                                AppRuntime.Service.Resolve<AsnServiceUploadController>().UploadExternalSystem(saveAsns, OrderType.MakeOrder, (int)Erp_Action.Audit, null, null, ErpBatchId);
                            }
                        }
                    }
                    break;
                case 2:
                    foreach (var Asn in Asns)
                    {
                        AuditParam param = CreateAuditParam(Asn, true);
                        var erpBatchIds = Asn.Id;
                        var uploadDetailIds = string.Join(",", Asn.AsnDetailList.Select(TempN => TempN.Id));
                        var logAudit = new UploadLog("生产入库单上传审核", "PRD_INSTOCK", Asn.No, erpBatchIds, uploadDetailIds, ErpBatchId);
                        if (isCreateMessage.HasValue)
                        {
                            json = JsonConvert.SerializeObject(param);
                            // In message mode only the first Asn's audit JSON is returned.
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
                                // Re-reads the bill number using the Asn's own SourceKey, because
                                // the audit response code is not used.
                                SetAsnErpNo(Asn, Asn.SourceKey, "PRD_INSTOCK");
                            }
                        }
                    }
                    break;
            }
            return json;
        }

        /// <summary>
        /// Production report chain. Step 1 pushes the work order to a report. Step 0 saves it and
        /// then calls Erp_Action.Push, which runs case 1 again.
        /// </summary>
        public virtual void FinishedPush(int cloudType, List<Asn> Asns, double? ErpBatchId = null)
        {
            var Dtls = Asns.SelectMany(TempN => TempN.AsnDetailList);
            var detailIds = Dtls.Select(TempN => TempN.Id).ToList();
            switch (cloudType)
            {
                case 0:
                    var snList = AppRuntime.Service.Resolve<AsnController>().GetAsnSnList(detailIds);
                    Dictionary<double, List<AsnSn>> snDic = snList.GroupBy(p => p.AsnDetailId).ToDictionary(s => s.Key, s => s.ToList());
                    foreach (var item in Asns)
                    {
                        var Keys = "PRD_MORPT";
                        // The log carries the detail ids of every Asn in the list, not only this
                        // one.
                        var Ids = string.Join(",", detailIds);
                        var param = CreatePRDMORPTSaveDataParam(item, snDic);
                        var log = new UploadLog("生产汇报单保存", Keys, item.No, item.Id, Ids, ErpBatchId);
                        var ErpLog3 = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys,
                                (int)Erp_Action.Save, log, param);
                        var resultr =
                            JsonConvert
                                .DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(
                                    ErpLog3.ResponseStr);
                        if (resultr.Result.ResponseStatus.IsSuccess)
                        {
                            var Deliv = SetFinishedErpkey(ErpLog3.ResponseCode, item);
                            var saveAsns = new List<Asn> { item };
                            UploadExternalSystem(saveAsns, OrderType.MakeOrder, (int)Erp_Action.Push, null, null, ErpBatchId);
                        }
                    }
                    break;
                case 1:

                    var dtls = Asns.SelectMany(TempN => TempN.AsnDetailList);
                    var detailIds1 = dtls.Select(TempN => TempN.Id).ToList();
                    // Source keys come from the work orders. A detail whose order number is not
                    // found is left out of the push.
                    var orderNos = dtls.Select(TempN => TempN.OrderNo).ToList();
                    var orderInfo = AppRuntime.Service.Resolve<WorkOrderController>().GetWorkOrderDataByNos(orderNos);
                    var orderDic = orderInfo.GroupBy(TempN => new { TempN.No }).ToDictionary(TempN => TempN.Key.No, TempN => TempN.FirstOrDefault());
                    foreach (var item in Asns)
                    {
                        var sorceKeys = new List<string>();
                        foreach (var dtl in item.AsnDetailList)
                        {
                            if (orderDic.TryGetValue(dtl.OrderNo, out WorkOrder wod))
                            {
                                dtl.SourceKey = wod.SourceKey;
                                sorceKeys.Add(dtl.SourceKey);
                            }
                        }
                        var ids = string.Join(",", sorceKeys);
                        var pushParam2 =
                           new
                               PushParam("PRD_MORPT", ids, null, null);
                        var Keys = "PRD_MO";
                        var Ids1 = string.Join(",", item.AsnDetailList.Select(TempN => TempN.Id));
                        var log1 = new UploadLog("生产订单下推生产汇报单", Keys, item.No, item.Id, Ids1, ErpBatchId);
                        var ErpLog2 = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys,
                            (int)Erp_Action.Push, log1, pushParam2);
                        var result2 =
                                JsonConvert
                                    .DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(
                                        ErpLog2.ResponseStr);
                        if (result2.Result.ResponseStatus.IsSuccess)
                        {
                            var Deliv = SetFinishedErpkey(ErpLog2.ResponseCode, item);
                            var saveAsns = new List<Asn> { item };
                            UploadExternalSystem(saveAsns, OrderType.MakeOrder, (int)Erp_Action.Save, TransactionType.STORAGEINTRANSACTION, null, ErpBatchId);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Finished-goods stock-in. Step 1 pushes operation reports to stock-in bills and then runs
        /// step 0 for all Asns. Step 0 saves the bills. Step 3 submits and step 2 audits. Step 4
        /// saves only the warehouses and then submits. In steps 0 and 1 the batch is all or
        /// nothing: on the first failure the loop stops, the ERP bills made so far are deleted, and
        /// a ValidationException is raised.
        /// </summary>
        public virtual void FinishedINSTOCKPush(int cloudType, List<Asn> Asns, double? ErpBatchId = null)
        {
            switch (cloudType)
            {
                case 0:
                    bool isError = false;
                    string message = string.Empty;
                    var dtls = Asns.SelectMany(TempN => TempN.AsnDetailList);
                    var detailIds = dtls.Select(TempN => TempN.Id).ToList();
                    var snList = AppRuntime.Service.Resolve<AsnController>().GetAsnSnList(detailIds);
                    Dictionary<double, List<AsnSn>> snDic = snList.GroupBy(p => p.AsnDetailId).ToDictionary(s => s.Key, s => s.ToList());
                    // The bill ids are collected before the loop. On failure, every bill in the
                    // batch is deleted, including bills saved before the failing one.
                    var asnKeys = Asns.Select(p => p.ErpKey).Distinct().ToList();
                    foreach (var Asn in Asns)
                    {
                        var Keys = "PRD_INSTOCK";
                        var Ids = string.Join(",", detailIds);
                        var param = CreateInstrockSaveDataParam(Asn, snDic);
                        var log = new UploadLog("生产入库单保存", Keys, Asn.No, Asn.Id, Ids, ErpBatchId);
                        var ErpLog3 = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys,
                                (int)Erp_Action.Save, log, param);
                        var resultr =
                            JsonConvert
                                .DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(
                                    ErpLog3.ResponseStr);
                        if (!resultr.Result.ResponseStatus.IsSuccess)
                        {
                            SetEmptyAsnErpNo(Asn);
                            isError = true;
                            // Only the first ERP error message is kept. If it is empty, a fixed
                            // message is used.
                            message = resultr.Result.ResponseStatus.Errors[0].Message;
                            break;
                        }
                    }
                    if (isError)
                    {
                        DeleteErpBill("PRD_INSTOCK", string.Join(",", asnKeys));
                        if (message.IsNullOrEmpty())
                            message = "生产入库单保存，金蝶接口执行报错";
                        throw new ValidationException(message);
                    }
                    break;
                case 1:
                    var isError2 = false;
                    var message2 = string.Empty;
                    var asnIds = new List<string>();
                    var dtls2 = Asns.SelectMany(TempN => TempN.AsnDetailList);
                    var detailIds2 = dtls2.Select(TempN => TempN.Id).ToList();
                    var orderNos = dtls2.Select(TempN => TempN.OrderNo).ToList();
                    var orderInfo = AppRuntime.Service.Resolve<ReportController>().GetReportFinalDispatchTask(orderNos);
                    // Reports are matched by work order number. The report's ErpKey becomes the
                    // detail's SourceKey and is used as the push source.
                    var orderDic = orderInfo.GroupBy(TempN => new { TempN.WorkOrder.No }).ToDictionary(TempN => TempN.Key.No, TempN => TempN.FirstOrDefault());
                    foreach (var item in Asns)
                    {
                        var sorceKeys = new List<string>();
                        foreach (var dtl in item.AsnDetailList)
                        {
                            if (orderDic.TryGetValue(dtl.OrderNo, out ReportDispatchTask wod))
                            {
                                dtl.SourceKey = wod.ErpKey;

                                sorceKeys.Add(dtl.SourceKey);
                            }
                        }
                        var ids = string.Join(",", sorceKeys);
                        // The source ids are passed in the fourth argument and a fixed conversion
                        // rule is set, instead of using plain source keys as the other pushes do.
                        var pushParam2 = new PushParam("PRD_INSTOCK", "", null, ids);
                        pushParam2.RuleId = "SFC_OPTRPT2INSTOCK";
                        var Keys = "SFC_OperationReport";
                        var Ids1 = string.Join(",", item.AsnDetailList.Select(TempN => TempN.Id));
                        var log1 = new UploadLog("工序汇报下推生产入库单", Keys, item.No, item.Id, Ids1);
                        var pushErpLog = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Keys, (int)Erp_Action.Push, log1, pushParam2);
                        var pushErpLogResult = JsonConvert.DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(pushErpLog.ResponseStr);
                        if (pushErpLogResult.Result.ResponseStatus.IsSuccess)
                        {
                            // Only bills created by a successful push are collected, so a failure
                            // deletes only those.
                            asnIds.Add(pushErpLog.ResponseCode);
                            var Deliv = SetFinishedInStockErpkey(pushErpLog.ResponseCode, item);
                        }
                        else
                        {
                            isError2 = true;
                            message2 = pushErpLogResult.Result.ResponseStatus.Errors[0].Message;
                            break;
                        }
                    }
                    if (isError2)
                    {
                        DeleteErpBill("PRD_INSTOCK", string.Join(",", asnIds));
                        if (message2.IsNullOrEmpty())
                            message2 = "工序汇报下推生产入库单，金蝶接口执行报错";
                        throw new ValidationException(message2);
                    }
                    // Runs only when every push succeeded. It passes Erp_Action.Save as the step,
                    // which runs case 0.
                    this.UploadExternalSystem(Asns, OrderType.MakeOrder, (int)Erp_Action.Save, null, null, ErpBatchId);
                    break;
                case 2:
                    foreach (var Asn in Asns)
                    {
                        // The audit log records the ERP bill id in the detail-id field.
                        var logAudit = new UploadLog("生产入库单审核", "PRD_INSTOCK", Asn.No, Asn.Id, Asn.ErpKey, ErpBatchId);
                        var auditParam = new AuditParam()
                        {
                            Ids = Asn.ErpKey,
                        };
                        var AuditResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload("PRD_INSTOCK", (int)Erp_Action.Audit, logAudit, auditParam);
                    }
                    break;
                case 3:
                    foreach (var Asn in Asns)
                    {
                        var paraSourceKeys = Asn.ErpKey;
                        var logSunmit = new UploadLog("生产入库单提交", "PRD_INSTOCK", Asn.No, Asn.Id, paraSourceKeys, ErpBatchId);
                        var submitParam = CreateSubmitParam(Asn.ErpKey);
                        var SubmitResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload("PRD_INSTOCK", (int)Erp_Action.Submit, logSunmit, submitParam);
                        var submitResultTemp = JsonConvert.DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(SubmitResult.ResponseStr);
                        if (submitResultTemp.Result.ResponseStatus.IsSuccess)
                        {
                            //提交成功 上传审核
                            var iqc = new List<Asn>() { Asn };
                            UploadExternalSystem(iqc, OrderType.MakeOrder, (int)Erp_Action.Audit, null, null, ErpBatchId);
                        }
                    }
                    break;
                case 4:
                    foreach (var item in Asns)
                    {
                        var Ids = string.Join(",", item.AsnDetailList.Select(TempN => TempN.Id));
                        var log = new UploadLog("生产入库单修改仓库", "PRD_INSTOCK", item.No, item.Id, Ids, ErpBatchId);
                        // The string overload sends only the lines that have an ERP entry and a
                        // warehouse.
                        var param = CreateInstrockSaveDataParam(item, item.ErpKey);
                        var ErpLog3 = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload("PRD_INSTOCK", (int)Erp_Action.Save, log, param);
                        var resultr = JsonConvert.DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(ErpLog3.ResponseStr);
                        if (resultr.Result.ResponseStatus.IsSuccess)
                        {
                            var upSystemId = new List<Asn>() { item };
                            UploadExternalSystem(upSystemId, OrderType.MakeOrder, (int)Erp_Action.Submit, null, null, ErpBatchId);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the report save request. FID and FEntryID come from the pushed report keys that
        /// SetFinishedErpkey stored in SourceKey. The serial number map is not used.
        /// </summary>
        public virtual UpLoadParam<PRDMORPTSaveData> CreatePRDMORPTSaveDataParam(Asn asn, Dictionary<double, List<AsnSn>> snDic)
        {
            var save = new PRDMORPTSaveData();
            save.FID = asn.SourceKey;
            var dtlList = new List<PRDMORPTSaveDataDtl>();
            foreach (var item in asn.AsnDetailList)
            {
                var detailParam = new PRDMORPTSaveDataDtl();
                detailParam.FEntryID = item.SourceKey;
                detailParam.FMaterialId = new Number { FNumber = item.ItemCode };
                dtlList.Add(detailParam);
            }
            save.pRDMORPTSaveDataDtls = dtlList;

            var upParams = new UpLoadParam<PRDMORPTSaveData>(save);
            upParams.IsAutoSubmitAndAudit = "True";
            return upParams;
        }

        /// <summary>
        /// Builds the stock-in save request. Both the real and the required quantity are the
        /// expected quantity. Serial numbers carry their notes and are sent only for items under
        /// serial management.
        /// </summary>
        public virtual UpLoadParam<InstrockSaveData> CreateInstrockSaveDataParam(Asn asn, Dictionary<double, List<AsnSn>> snDic)
        {
            var save = new InstrockSaveData();
            save.FID = asn.ErpKey;
            save.FDescription = asn.Remark;
            save.FDate = asn.DeliveryDate.ToString();
            save.F_evtatro_kh = new Number { FNumber = asn.Customer?.Code };
            var dtlList = new List<InstrockSaveDataDtl>();
            foreach (var item in asn.AsnDetailList)
            {
                var detailParam = new InstrockSaveDataDtl() { FMaterialId = new Number { FNumber = item.Item.Code }, FEntryID = item.ErpKey, FRealQty = item.ExpectQty, FMustQty = item.ExpectQty };
                List<SerialRemarkSubEntity> FSerialSubEntity = new List<SerialRemarkSubEntity>();
                if (CheckItemIsSnManage(item.ItemId) && snDic.TryGetValue(item.Id, out var sns))
                {
                    foreach (var sn in sns)
                    {
                        var SerialSubEntity = new SerialRemarkSubEntity();
                        SerialSubEntity.FSerialNo = sn.SN;
                        SerialSubEntity.FSerialNote = sn.FSerialNote;
                        FSerialSubEntity.Add(SerialSubEntity);
                    }
                }
                detailParam.FSerialSubEntity = FSerialSubEntity;
                dtlList.Add(detailParam);

            }
            save.FEntity = dtlList;
            var upParams = new UpLoadParam<InstrockSaveData>(save);
            return upParams;
        }


        /// <summary>
        /// Reads the production report. Its id goes into Asn.SourceKey, and each detail gets the
        /// report entry whose work order entry equals the detail's current SourceKey. A detail with
        /// no match gets a null SourceKey.
        /// </summary>
        public virtual Dictionary<double, string> SetFinishedErpkey(string ResponseCode, Asn asn)
        {
            ErpUpLoadResult erpUpLoadResult =
                AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes("PRD_MORPT", ResponseCode,
                    new FinishedBillRes());
            if (erpUpLoadResult.IsSuccess)
            {
                List<FinishedBillRes> erpResult = erpUpLoadResult.Result as List<FinishedBillRes>;

                if (erpResult.Count > 0)
                {
                    using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                    {
                        asn.SourceKey = ResponseCode;
                        DB.Update<Asn>().Set(TempN => TempN.SourceKey, ResponseCode).Set(TempN => TempN.ErpNo, erpResult?.First().FBILLNO).Where(TempN => TempN.Id == asn.Id).Execute();
                        foreach (var AsnDetail in asn.AsnDetailList)
                        {
                            var first = new FinishedBillRes();
                            first = erpResult.Where(TempN => TempN.FMoEntryId == AsnDetail.SourceKey).FirstOrDefault();
                            AsnDetail.SourceKey = first?.FEntity_FEntryID;
                            DB.Update<AsnDetail>().Set(TempN => TempN.SourceKey, AsnDetail.SourceKey).Where(TempN => TempN.Id == AsnDetail.Id).Execute();
                        }

                        tran.Complete();
                    }
                }
            }
            Dictionary<double, string> keys = asn.AsnDetailList.ToDictionary(TempN => TempN.Id, TempN => TempN.SourceKey);
            return keys;
        }

        /// <summary>
        /// Reads the stock-in bill. Its id goes into Asn.ErpKey. Every detail is given the first
        /// entry of the bill, so this assumes one entry per Asn.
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
        /// Warehouse-only save. Only lines with both an ERP entry and a warehouse are sent. If
        /// there are none, FEntity is left as it is built by default. The ERP does not submit or
        /// audit on this save.
        /// </summary>
        public virtual UpLoadParam<ERPInstrockSaveData> CreateInstrockSaveDataParam(Asn asn, string erpKey)
        {
            var save = new ERPInstrockSaveData();
            save.FID = erpKey;
            var dtlList = new List<ERPInstrockSaveDtlData>();
            foreach (var item in asn.AsnDetailList)
            {
                if (item.ErpKey.IsNotEmpty() && item.ToErpWarehouse != null)
                {
                    dtlList.Add(new ERPInstrockSaveDtlData { FEntryID = item.ErpKey, FStockId = new Number { FNumber = item.ToErpWarehouse?.Code } });
                }
            }
            if (dtlList.Count > 0)
                save.FEntity = dtlList;
            var upParams = new UpLoadParam<ERPInstrockSaveData>(save);
            upParams.IsAutoSubmitAndAudit = "false";
            upParams.IsUserModelInit = true;
            return upParams;
        }

        /// <summary>
        /// ERP-sourced outsourced return. The put-away details are saved onto the existing ERP bill
        /// and then audited, using the Asn's SourceKey as the bill id.
        /// </summary>
        public virtual void UploadOutMaterialReturnByErpWay(Asn asn, double? ErpBatchId)
        {
            var Keys = "SUB_RETURNMTRL";
            var logName = "委外退料单保存";

            var dtlList = asn.AsnDetailList.Where(s => s.AsnState == AsnState.Grounding).ToList();
            var snDic = AppRuntime.Service.Resolve<AsnService>().GetAsnSnByAsnId(asn.Id)
                .GroupBy(p => p.AsnDetailId).ToDictionary(s => s.Key, s => s.ToList());

            if (dtlList.Any())
            {
                var log = new UploadLog(logName, Keys, asn.No, asn.Id, string.Join(",", asn.AsnDetailList.Select(TempN => TempN.Id)), ErpBatchId);
                var param = AppRuntime.Service.Resolve<AsnUploadController>().CreateReturnMaterialAsnSaveParam(asn, dtlList, snDic);
                var erpLog = AppRuntime.Service.Resolve<IErpUpload>()
                    .ErpUpload(Keys, (int)Erp_Action.Save, log, param);
                var result = JsonConvert.DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(erpLog.ResponseStr);
                if (result.Result.ResponseStatus.IsSuccess)
                {
                    // Without a SourceKey the save stays unaudited and no bill number is stored.
                    if (asn.SourceKey.IsNullOrWhiteSpace()) return;
                    AuditParam param2 = new AuditParam
                    {
                        Ids = asn.SourceKey,
                    };
                    SetAsnErpNo(asn, erpLog.ResponseCode, "SUB_RETURNMTRL");
                    var uploadDetailIds = string.Join(",", asn.AsnDetailList.Select(TempN => TempN.Id));
                    AppRuntime.Service.Resolve<AsnUploadController>().AsnUploadErpAudit("委外退料单审核", Keys, asn.No, asn.Id, uploadDetailIds, param2, ErpBatchId);
                }
            }
        }

        /// <summary>
        /// Internal outsourced return. Step 1 pushes the outsourced BOM to a return bill and then
        /// saves. Step 0 saves and then submits. Step 3 submits and then audits. Step 2 audits.
        /// </summary>
        public virtual void UploadOutMaterialReturnByPc(Asn asn, int cloudType, double? ErpBatchId)
        {
            switch (cloudType)
            {
                case 0:
                    var Keys = "SUB_RETURNMTRL";
                    var logName = "PC委外退料单保存";

                    var dtlList = asn.AsnDetailList.Where(s => s.AsnState == AsnState.Grounding).ToList();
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
                        // Each Grounding detail is tied to its delivery line by DeliveryLineNo.
                        // The source key is the outsourced BOM line behind that delivery line, or
                        // null when the chain breaks.
                        var asnDelivery = settllement.FirstOrDefault(p => p.LineNo == dtl.DeliveryLineNo);
                        sourceKeys.Add(asnDelivery?.OutSourceReturnBill?.OutSourceItemBillDtl?.SourceKey);
                    }
                    // Each distinct key is sent once, with its extra repeat count as a custom
                    // parameter. For example, k1,k1,k2 gives ids "k1,k2" and counts k1 "1", k2
                    // "0".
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
                        UploadExternalSystem(saveAsns, OrderType.ErpOutMaterialReturn, (int)Erp_Action.Save, null, null, ErpBatchId);
                    }
                    break;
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

        /// <summary>
        /// Details are grouped by ErpKey, and each group becomes one entry with its quantities
        /// summed, null counting as 0. The BOM version comes from LotAtt08 of the first detail.
        /// </summary>
        public virtual UpLoadParam<ReturnMaterialAsnSaveParam> CreatePcReturnMaterialAsnSaveParam(Asn asn, List<AsnDetail> dtlList, Dictionary<double, List<AsnSn>> snDic)
        {
            var save = new ReturnMaterialAsnSaveParam();
            var detaildic = dtlList.GroupBy(TempN => TempN.ErpKey).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
            save.FID = asn.ErpKey;
            foreach (var detail in detaildic)
            {
                var firstItem = detail.Value.FirstOrDefault();
                var detailParam = new ReturnMaterialAsnSaveDtl();
                detailParam.FEntryID = detail.Key;
                detailParam.FQty = detail.Value.Sum(p => p.ActualQty).GetValueOrDefault();
                detailParam.FLOT = new Number { FNumber = firstItem.LotAtt04 };
                detailParam.FSTOCKID = new Number { FNumber = firstItem.ToErpWarehouseCode == null ? "" : firstItem.ToErpWarehouseCode };
                detailParam.FBomId = new Number { FNumber = firstItem.LotAtt08 };
                List<BaseSerialSubEntity> FSerialSubEntity = new List<BaseSerialSubEntity>();
                foreach (var item in detail.Value)
                {
                    if (CheckItemIsSnManage(item.ItemId) && snDic.TryGetValue(item.Id, out var sns))
                    {
                        foreach (var sn in sns)
                        {
                            var SerialSubEntity = new BaseSerialSubEntity { FSerialNo = sn.SN };
                            FSerialSubEntity.Add(SerialSubEntity);
                        }
                    }
                }
                detailParam.FSerialSubEntity = FSerialSubEntity;

                save.FEntity.Add(detailParam);
            }
            var upParams = new UpLoadParam<ReturnMaterialAsnSaveParam>(save);
            upParams.IsDeleteEntry = "true";
            return upParams;
        }

        /// <summary>
        /// Details are grouped by DeliveryLineNo and matched to ERP entries from that line's
        /// outsourced BOM entry. With equal counts the keys are given in order. Otherwise every
        /// detail in the group gets the first entry, and indexing it throws when there are none.
        /// </summary>
        public virtual Dictionary<double, string> SetOutMaterialReturnErpkey(string ResponseCode, Asn asn)
        {
            ErpUpLoadResult erpUpLoadResult =
                AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes("SUB_RETURNMTRL", ResponseCode, new OutMaterialReturnRes());
            if (erpUpLoadResult.IsSuccess)
            {
                List<OutMaterialReturnRes> erpResult = erpUpLoadResult.Result as List<OutMaterialReturnRes>;
                if (erpResult.Count > 0)
                {
                    using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                    {
                        asn.ErpKey = ResponseCode;
                        DB.Update<Asn>().Set(TempN => TempN.ErpKey, ResponseCode).Set(TempN => TempN.ErpNo, erpResult.First().FBillNo).Where(TempN => TempN.Id == asn.Id).Execute();

                        var dtlGroup = asn.AsnDetailList.GroupBy(TempN => TempN.DeliveryLineNo).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
                        foreach (var d in dtlGroup)
                        {
                            var delivery = asn.AsnDeliveryDetailList.FirstOrDefault(p => p.LineNo == d.Key);
                            var erpr = erpResult.Where(TempN => TempN.FSrcEntryId == delivery.OutSourceReturnBill.OutSourceItemBillDtl.SourceKey).ToList();
                            if (erpr.Count == d.Value.Count)
                            {
                                var i = 0;
                                foreach (var asnDtl in d.Value)
                                {
                                    asnDtl.ErpKey = erpr[i]?.FEntity_FEntryID;
                                    DB.Update<AsnDetail>().Set(TempN => TempN.ErpKey, asnDtl.ErpKey).Where(TempN => TempN.Id == asnDtl.Id).Execute();
                                    i++;
                                }
                            }
                            else
                            {
                                foreach (var asnDtl in d.Value)
                                {
                                    asnDtl.ErpKey = erpr[0]?.FEntity_FEntryID;
                                    DB.Update<AsnDetail>().Set(TempN => TempN.ErpKey, asnDtl.ErpKey).Where(TempN => TempN.Id == asnDtl.Id).Execute();
                                }
                            }
                        }

                        tran.Complete();
                    }
                }
            }
            Dictionary<double, string> keys = asn.AsnDetailList.ToDictionary(TempN => TempN.Id, TempN => TempN.ErpKey);
            return keys;
        }

        public virtual SubmitParam CreateSubmitParam(string SourceKey)
        {
            var param = new SubmitParam();
            param.Ids = SourceKey;
            return param;
        }

        /// <summary>
        /// Audits each Asn using its SourceKey as the bill id. On success the bill number is
        /// re-read; on failure ErpNo is cleared. In message mode only the first Asn's JSON is
        /// returned, and nothing is sent.
        /// </summary>
        public virtual string AsnUplogadAudit(List<Asn> Asns, string InterfaceCode, string FromId, bool? isCreateMessage = null, double? ErpBatchId = null)
        {
            var json = "";
            foreach (var Asn in Asns)
            {
                AuditParam param = CreateAuditParam(Asn);
                var erpBatchIds = Asn.Id;
                var uploadDetailIds = string.Join(",", Asn.AsnDetailList.Select(TempN => TempN.Id));
                var logAudit = new UploadLog(InterfaceCode, FromId, Asn.No, erpBatchIds, uploadDetailIds, ErpBatchId);
                if (isCreateMessage.HasValue)
                {
                    json = JsonConvert.SerializeObject(param);
                    return json;
                }
                else
                {
                    var ErpLogResult = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(FromId,
                        (int)Erp_Action.Audit, logAudit, param);
                    var ErpLogResultRes =
                        JsonConvert
                            .DeserializeObject<CYVIVO.EventMessages.ErpUpdaLoad.Data.ErpResult>(
                                ErpLogResult.ResponseStr);
                    if (ErpLogResultRes.Result.ResponseStatus.IsSuccess)
                    {
                        SetAsnErpNo(Asn, ErpLogResult.ResponseCode, FromId);
                    }
                    else
                    {
                        SetEmptyAsnErpNo(Asn);
                    }
                }
            }
            return json;
        }

        public virtual AuditParam CreateAuditParam(Asn asn, bool? isUserModelInit = null)
        {
            var param = new AuditParam();
            // The creating organisation is always sent as 0.
            param.CreateOrgId = 0;
            param.Ids = asn.SourceKey;
            if (isUserModelInit.HasValue)
            {
                param.IsUserModelInit = isUserModelInit.Value;
            }
            return param;
        }

        /// <summary>
        /// Stores the first bill number returned for erpCode. Nothing is written when the read
        /// fails.
        /// </summary>
        public virtual void SetAsnErpNo(Asn asn, string erpCode, string tableName)
        {
            ErpUpLoadResult erpUpLoadResult =
                AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes(tableName, erpCode, new ErpNoParam());
            if (erpUpLoadResult.IsSuccess)
            {
                List<ErpNoParam> erpResult = erpUpLoadResult.Result as List<ErpNoParam>;
                using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                {
                    DB.Update<Asn>().Set(TempN => TempN.ErpNo, erpResult?.First().FBillNo).Where(TempN => TempN.Id == asn.Id).Execute();
                    tran.Complete();
                }
            }
        }

        /// <summary>
        /// Clears ErpNo, so a failed upload no longer shows a bill number.
        /// </summary>
        public virtual void SetEmptyAsnErpNo(Asn asn)
        {
            using (var tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                DB.Update<Asn>().Set(TempN => TempN.ErpNo, string.Empty).Where(TempN => TempN.Id == asn.Id).Execute();
                tran.Complete();
            }
        }

        /// <summary>
        /// Deletes ERP bills by a comma-separated id list. The log uses an empty bill number and id
        /// 0.
        /// </summary>
        public virtual void DeleteErpBill(string fromId, string ids)
        {
            var param = new DeleteParam { Ids = string.Join(",", ids) };
            var log = new UploadLog("ERP单据删除", fromId, "", 0, ids);
            AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(fromId, (int)Erp_Action.Delete, log, param);
        }

        /// <summary>
        /// True when any stock data row for the item has serial management turned on.
        /// </summary>
        public virtual bool CheckItemIsSnManage(double itemId)
        {
            return Query<ItemStockData>().Where(p => p.ItemId == itemId && p.IsSnManage == true).Count() > 0;
        }
    }
}
