/*
 * Sends received ASNs to an ERP as purchase in-stock bills and writes the resulting ERP keys back
 * onto the ASN and its details. UploadPurchaseInStorage picks a flow by cloudType. Flow 0 builds a
 * save payload with CreateInStockSaveParam from grounding-confirmed serial numbers and uploads it.
 * Flow 1 pushes the receive-bill source lines down to an in-stock bill, or only returns the
 * serialized push parameter. After a successful upload, SetAsnDetaiErpkey reads the bill back and
 * stores its key, bill number and entry IDs inside one WMS transaction. SetAsnIqcInspectionErpkey
 * separately copies the ASN and delivery-line source keys onto IQC inspection records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using System.Data;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Shipment;
using static CYVIVO.EventMessages.ErpUpdaLoad.Data.PurReceiveBillRes;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Core.Enums;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Data;
using CYVIVO.Util;
using CYVIVO.WMS.Receipt.Receipt.Data;
using Newtonsoft.Json;
using System.Timers;

namespace CYVIVO.WMS.Receipt.Receipt.Service
{
    public partial class AsnServiceUploadController : DomainController
    {
        /// <summary>
        /// Links each inspection record to its source: FSrcInterId takes the ASN's SourceKey, and
        /// FSrcEntryId takes the SourceKey of the delivery detail whose LineNo equals the ASN
        /// detail's DeliveryLineNo. Details without inspections are skipped, and each record is
        /// saved on its own, outside a shared transaction.
        /// </summary>
        public virtual void SetAsnIqcInspectionErpkey(Asn asn)
        {

            EntityList<AsnDetail> asnDetails = asn.AsnDetailList;

            EntityList<AsnDeliveryDetail> deliveryDetails = asn.AsnDeliveryDetailList;

            List<double> asnDetailIds = asnDetails.Select(TempN => TempN.Id).ToList();

            // Inspections for all details are fetched in one call and grouped by AsnDetailId, so
            // each detail needs only a dictionary lookup.
            Dictionary<double, List<AsnIqcInspection>> asnIqcInspectionsByAsnDetailId = AppRuntime.Service.Resolve<AsnIqcInspectionController>().GetAsnIqcInspections(asnDetailIds).GroupBy(TempN => TempN.AsnDetailId).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());

            foreach (var item in asnDetails)
            {
                if (asnIqcInspectionsByAsnDetailId.TryGetValue(item.Id, out var asnIqcInspections))
                {

                    foreach (var iqc in asnIqcInspections)
                    {

                        // The search is repeated for every inspection of the same detail. When
                        // several delivery lines share the line number, the first one wins; when
                        // none match, FSrcEntryId is set to null.
                        AsnDeliveryDetail deliveryDetail = deliveryDetails.Where(TempN => TempN.LineNo == item.DeliveryLineNo).FirstOrDefault();

                        iqc.FSrcInterId = asn?.SourceKey;

                        iqc.FSrcEntryId = deliveryDetail?.SourceKey;

                        RepositoryFactory.Save(iqc);
                    }
                }
            }
        }

        /// <summary>
        /// 收料通知单下推采购入库单
        /// </summary>
        private string UploadPurchaseInStorage(int cloudType, List<Asn> asns, bool? isCreateMessage, double? ErpBatchId)
        {
            // Url and param are shared by all loop iterations. Only param is returned, so when a
            // message is requested it holds the push parameter of the last ASN; otherwise it stays
            // empty.
            String Url = "";
            string param = "";
            // Cases 2 and 3, like any unknown value, do nothing and return the empty string.
            switch (cloudType)
            {
                case 0://保存采购入库单
                    foreach (var item in asns)
                    {
                        Url = "STK_InStock";
                        string strIds = string.Join(",", item.AsnDetailList.Select(TempN => TempN.Id));
                        List<double> ids = item.AsnDetailList.Select(TempN => TempN.Id).ToList();
                        UploadLog log = new UploadLog("采购入库单保存", Url, item.No, item.Id, strIds, ErpBatchId);
                        // Only serial numbers with GroudingConfirm true are kept, grouped by
                        // detail ID so CreateInStockSaveParam can attach them to the matching
                        // detail.
                        var dics = AppRuntime.Service.Resolve<AsnController>().GetAsnSnList(ids).Where(TempN => TempN.GroudingConfirm == true).GroupBy(TempN => TempN.AsnDetailId).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
                        UpLoadParam<InStockEntrySaveData> Instock = CreateInStockSaveParam(item, dics);
                        ErpUpLoadResult errupload = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Url, 0, log, Instock);
                        ErpResult erpresulentity = JsonConvert.DeserializeObject<ErpResult>(errupload.ResponseStr);
                        // On success, the ASN's existing ErpKey is used to read the saved bill
                        // back and refresh the detail keys. On failure the ASN is left unchanged
                        // and the loop moves to the next one.
                        if (erpresulentity.Result.ResponseStatus.IsSuccess)
                        {
                            SetAsnDetaiErpkey(item.ErpKey, item);
                        }
                    }
                    break;
                case 1://推送采购入库单
                    foreach (var item in asns)
                    {
                        // Every delivery detail's SourceKey is pushed as a comma-joined list, for
                        // example "101,102", so those receive-bill rows are turned into one
                        // in-stock bill.
                        List<string> sourceids = item.AsnDeliveryDetailList.Select(TempN => TempN.SourceKey).ToList();
                        string FIDRows = string.Join(",", sourceids);
                        Url = "PUR_ReceiveBill";
                        PushParam BillSourceid = new PushParam("STK_InStock", FIDRows);
                        string strIds = string.Join(",", item.AsnDetailList.Select(TempN => TempN.Id));
                        UploadLog log = new UploadLog("收料通知单下推采购入库单", Url, item.No, item.Id, strIds);
                        // Any non-null value, including false, takes this branch: nothing is
                        // uploaded and only the JSON of the push parameter is kept.
                        if (isCreateMessage != null)
                        {
                            param = JsonConvert.SerializeObject(BillSourceid);
                        }
                        else
                        {
                            ErpUpLoadResult errupload = AppRuntime.Service.Resolve<IErpUpload>().ErpUpload(Url, 1, log, BillSourceid);
                            ErpResult erpresulentity = JsonConvert.DeserializeObject<ErpResult>(errupload.ResponseStr);
                            if (erpresulentity.Result.ResponseStatus.IsSuccess)
                            {
                                // For a push, the response code becomes the new bill key. The ASN
                                // is then also sent to UploadExternalSystem as a purchase receipt
                                // with transaction type PurchaseStock.
                                SetAsnDetaiErpkey(errupload.ResponseCode, item);
                                List<Asn> list = new List<Asn> { item };
                                UploadExternalSystem<Asn>(list, OrderType.PurchaseReceipt, 0, TransactionType.PurchaseStock, null, ErpBatchId);
                            }
                        }
                    }
                    break;
                case 2://批量添加收料通知单
                    break;
                case 3://批量添加采购入库单
                    break;
            }
            return param;
        }

        /// <summary>
        /// 采购入库单保存上传来回写ErpKey
        /// </summary>
        /// <param name="ResponseCode"></param>
        /// <param name="asn"></param>
        /// <returns></returns>
        public virtual Dictionary<double, string> SetAsnDetaiErpkey(string ResponseCode, Asn asn)
        {
            // Reads the rows of the in-stock bill whose key is ResponseCode.
            ErpUpLoadResult erpupl = AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes<PuInStockBillRes>("STK_InStock", ResponseCode, new PuInStockBillRes());
            if (erpupl.IsSuccess)
            {
                List<PuInStockBillRes> result = erpupl.Result as List<PuInStockBillRes>;
                // If the read fails or returns no rows, nothing is saved, but the returned
                // dictionary still reflects the details' current keys.
                if (result.Count > 0)
                {
                    // The ASN and its details are saved in one scope. If an exception occurs
                    // before Complete, none of these saves are committed.
                    using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                    {
                        asn.ErpKey = ResponseCode;
                        // The bill number is taken from the first returned row.
                        asn.ErpNoAttr1 = result.First().FBillNo;
                        RepositoryFactory.Save(asn);

                        foreach (var item in asn.AsnDetailList)
                        {
                            // A detail is matched to its delivery line by both ItemId and
                            // DeliveryLineNo. Details with no match keep their old ErpKey and are
                            // not saved.
                            var deliv = asn.AsnDeliveryDetailList.Where(TempN => TempN.ItemId == item.ItemId && TempN.LineNo == item.DeliveryLineNo).FirstOrDefault();
                            if (deliv != null)
                            {
                                // The bill entry is found by its link field
                                // FInStockEntry_Link_FSId, which must equal the delivery line's
                                // SourceKey, the pushed receive-bill row. If no entry matches, the
                                // detail's ErpKey becomes null.
                                var asnDel = result.Where(TempN => TempN.FInStockEntry_Link_FSId == deliv.SourceKey).FirstOrDefault();
                                item.ErpKey = asnDel?.FInStockEntry_Fentryid;
                                RepositoryFactory.Save(item);
                            }
                        }
                        scope.Complete();
                    }
                }
            }
            // Returns detail Id to ErpKey; the conversion would throw if two details shared an Id.
            return asn.AsnDetailList.ToDictionary(TempN => TempN.Id, TempN => TempN.ErpKey);
        }

        /// <summary>
        /// 创建采购入库单明细
        /// </summary>
        public virtual UpLoadParam<InStockEntrySaveData> CreateInStockSaveParam(Asn asn, Dictionary<double, List<AsnSn>> snDic)
        {
            // FID is set to the ASN's ErpKey, so the payload refers to the bill already stored on
            // the ASN. Only details with positive GroundingQty become entries.
            InStockEntrySaveData saveData = new InStockEntrySaveData();
            saveData.FID = asn.ErpKey;
            var tpDetails = asn.AsnDetailList.Where(TempN => TempN.GroundingQty > 0).ToList();
            // Details are grouped by ErpKey so that each ERP entry gets one line with the summed
            // quantity. For example, two details with ErpKey "E1" and GroundingQty 3 and 5 give
            // FRealQty 8. Remark, lot, warehouse and dates come from the first detail of the
            // group, while serial numbers come from all of them.
            // Details without an ErpKey are not grouped; each one becomes its own entry.
            Dictionary<string, List<AsnDetail>> tpDictionary = tpDetails.GroupBy(TempN => TempN.ErpKey ?? "#" + TempN.Id).ToDictionary(TempN => TempN.Key, TempN => TempN.ToList());
            foreach (var key in tpDictionary)
            {
                List<AsnDetail> fItems = key.Value;
                AsnDetail FItem = fItems.FirstOrDefault();
                // For an ungrouped detail, whose group key was built from its Id, FEntryID is
                // null.
                var FEntryID = FItem.ErpKey;
                var FRealQty = key.Value.Sum(TempN => TempN.GroundingQty);
                FInStockEntry fInStockEntry = new FInStockEntry();
                fInStockEntry.FEntryID = FEntryID;
                fInStockEntry.FNOTE = FItem!.Remark;
                fInStockEntry.FRealQty = FRealQty;
                fInStockEntry.FLot = new LOT() { FNumber = FItem?.LotAtt04 };
                fInStockEntry.FStockID = new FStockID() { FNumber = FItem?.ToErpWarehouse?.Code ?? "" };
                // Production and expiry dates are sent only for items with shelf life, and each
                // only when LotAtt01 or LotAtt02 has a value.
                if (HasItemShelfLife(FItem!.ItemId))
                {
                    if (FItem!.LotAtt01.HasValue)
                        fInStockEntry.FProduceDate = FItem!.LotAtt01.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    if (FItem!.LotAtt02.HasValue)
                        fInStockEntry.FExpiryDate = FItem!.LotAtt02.Value.ToString("yyyy-MM-dd HH:mm:ss");
                }
                List<BaseSerialSubEntity> sbs = new List<BaseSerialSubEntity>();
                foreach (var detail in fItems)
                {
                    // Serial lines are added only for serial-managed items that have confirmed
                    // serial numbers in snDic, gathered from every detail in the group.
                    if (CheckItemIsSnManage(detail.ItemId) && snDic.TryGetValue(detail.Id, out var Asnsns))
                    {
                        foreach (var sn in Asnsns)
                        {
                            var fSnLine = new BaseSerialSubEntity()
                            {
                                FSerialNo = sn.SN,
                            };
                            sbs.Add(fSnLine);
                        }
                    }
                }
                fInStockEntry.FSerialSubEntity = sbs;
                saveData.FInStockEntry.Add(fInStockEntry);
            }
            UpLoadParam<InStockEntrySaveData> JsonParm = new UpLoadParam<InStockEntrySaveData>(saveData);
            // Every payload built here sets IsAutoSubmitAndAudit to the string "true".
            JsonParm.IsAutoSubmitAndAudit = "true";
            return JsonParm;
        }

    }
}
