/*
 * Builds ERP upload payloads for an ASN's in-stock receipt and writes ERP response keys back onto
 * the ASN. One CreateInstrockSaveDataParam overload turns every ASN detail into a dynamic entry
 * with material, quantities, warehouse, lot, dates and serial numbers. The other builds a typed
 * payload only for details that already carry an ERP entry key and a target warehouse.
 * SetFinishedErpkey reads the ERP bill response for a response code and, in one WMS transaction,
 * stores the bill number and per-line entry IDs, then returns each detail Id mapped to its
 * SourceKey.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.WMS.Common;
using CYVIVO.ProductIntfc.Configs;
using CYVIVO.ProductIntfc.ProductStorages;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.Receipt.Service;
using CYVIVO.WMS.Receipt.Receipt.Data;
using CYVIVO.WMS.Shipment;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using static CYVIVO.EventMessages.ErpUpdaLoad.Data.AsnPurReceiveBillRes;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Data;

namespace CYVIVO.WMS.Receipt.Receipt.Service
{
    public partial class AsnServiceUploadController : DomainController
    {
        /// <summary>
        /// snDic is keyed by AsnDetail Id, so a detail's serials are found by item.Id. The header
        /// FID comes from asn.ErpKey, and the customer code is null-safe when Customer is missing.
        /// </summary>
        public virtual UpLoadParam<InstrockSaveData> CreateInstrockSaveDataParam(Asn asn, Dictionary<double, List<AsnSn>> snDic)
        {
            InstrockSaveData InstrockSaveDataParam = new InstrockSaveData();
            InstrockSaveDataParam.FID = asn.ErpKey;
            InstrockSaveDataParam.FDescription = asn.Remark;
            InstrockSaveDataParam.FDate = asn.DeliveryDate.ToString();
            InstrockSaveDataParam.F_evtatro_kh = new CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams.Number() { FNumber = asn.Customer?.Code };
            List<object> FEntity = new List<object>();

            // The configured ProductBatch is used as the lot number for every batch-managed line,
            // so all such lines share one lot.
            ProductStorageConfigValue productStorageConfigValue = ConfigService.GetConfig(new ProductStorageConfig(), typeof(InStorageBill));
            var itemIds = asn.AsnDetailList.Select(t => t.ItemId).Distinct();
            // Stock settings are loaded once for the distinct item IDs and matched to each line
            // below, rather than queried per line.
            var itemList = itemIds.SplitContains(temp => this.Query<ItemStockData>().Where(p => temp.Contains(p.ItemId)).ToList());
            foreach (AsnDetail item in asn.AsnDetailList)
            {
                dynamic expandoObject = new ExpandoObject();
                expandoObject.FMaterialId = new CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams.Number() { FNumber = item.Item.Code };
                expandoObject.FEntryID = item.ErpKey;
                // Both quantities take the expected quantity, so a line with ExpectQty 10 reports
                // 10 as real and must quantity.
                expandoObject.FRealQty = item.ExpectQty;
                expandoObject.FMustQty = item.ExpectQty;
                // If the warehouse code is null, FStockId is never added to the dynamic object, so
                // that field is absent from the entry rather than null.
                if (item.ToErpWarehouse?.Code != null)
                {
                    expandoObject.FStockId = new FStockID() { FNumber = item.ToErpWarehouse?.Code };
                }

                // Items with no stock settings get no lot and no dates.
                ItemStockData itemStockData = itemList.Where(p => p.ItemId == item.ItemId).FirstOrDefault();
                if (itemStockData != null)
                {
                    if (itemStockData.IsBatch == true)
                    {
                        expandoObject.FLot = new CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams.Number() { FNumber = productStorageConfigValue.ProductBatch };
                    }
                    // Dates are sent only for items with a shelf life: LotAtt01 as production date
                    // and LotAtt02 as expiry date, each formatted as yyyy-MM-dd HH:mm:ss.
                    if (itemStockData.ShelfLife != null)
                    {
                        if (item.LotAtt01 != null)
                        {
                            expandoObject.FProduceDate = item.LotAtt01.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        if (item.LotAtt02 != null)
                        {
                            expandoObject.FExpiryDate = item.LotAtt02.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                    }
                }

                // The serial list is always attached, and it stays empty when the item is not
                // serial-managed or snDic has no entry for the line.
                List<SerialRemarkSubEntity> FSerialSubEntity = new List<SerialRemarkSubEntity>();
                if (CheckItemIsSnManage(item.ItemId))
                {
                    if (snDic.TryGetValue(item.Id, out List<AsnSn> list))
                    {
                        foreach (AsnSn dr in list)
                        {
                            SerialRemarkSubEntity dt = new SerialRemarkSubEntity();
                            dt.FSerialNo = dr.SN;
                            dt.FSerialNote = dr.FSerialNote;
                            FSerialSubEntity.Add(dt);
                        }
                    }
                }
                expandoObject.FSerialSubEntity = FSerialSubEntity;
                FEntity.Add(expandoObject);
            }
            InstrockSaveDataParam.FEntity = FEntity;
            UpLoadParam<InstrockSaveData> upLoadParam = new UpLoadParam<InstrockSaveData>(InstrockSaveDataParam);
            return upLoadParam;
        }




        /// <summary>
        /// Reads the bill response for form PRD_MORPT. When the call fails, nothing is written and
        /// the details' current SourceKeys are returned unchanged.
        /// </summary>
        public virtual Dictionary<double, string> SetFinishedErpkey(string ResponseCode, Asn asn)
        {
            ErpUpLoadResult result = AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes("PRD_MORPT", ResponseCode, new FinishedBillRes());
            if (result.IsSuccess)
            {
                List<FinishedBillRes> PoReceiveBillRes = result.Result as List<FinishedBillRes>;
                using (var scope = DbAccesserFactory.TransactionScope("WMS"))
                {
                    asn.SourceKey = ResponseCode;
                    // The bill number is taken from the first response row.
                    DB.Update<Asn>().Set(TempN => TempN.SourceKey, ResponseCode).Set(TempN => TempN.ErpNo, PoReceiveBillRes.First().FBILLNO).Where(TempN => TempN.Id == asn.Id).Execute();
                    foreach (AsnDetail AsnDetail in asn.AsnDetailList)
                    {
                        FinishedBillRes result1 = new FinishedBillRes();
                        // Each detail's existing SourceKey is matched against FMoEntryId and
                        // replaced by that row's FEntity_FEntryID. A detail with no matching row
                        // gets a null SourceKey in memory and in the database.
                        result1 = PoReceiveBillRes.Where(TempN => TempN.FMoEntryId == AsnDetail.SourceKey).FirstOrDefault();
                        AsnDetail.SourceKey = result1?.FEntity_FEntryID;
                        DB.Update<AsnDetail>().Set(TempN => TempN.SourceKey, AsnDetail.SourceKey).Where(TempN => TempN.Id == AsnDetail.Id).Execute();
                    }
                    // Both updates commit only here. The in-memory asn changes made above stay
                    // even if the scope is not completed.
                    scope.Complete();
                }
            }
            // Keys are detail Ids, so ToDictionary throws if the list holds two details with the
            // same Id.
            var result2 = asn.AsnDetailList.ToDictionary(TempN => TempN.Id, TempN => TempN.SourceKey);
            return result2;
        }


        /// <summary>
        /// Builds the update payload for an existing ERP bill identified by erpKey.
        /// </summary>
        public virtual UpLoadParam<ERPInstrockSaveData> CreateInstrockSaveDataParam(Asn asn, String erpKey)
        {
            ERPInstrockSaveData InstrockSaveDataParam = new ERPInstrockSaveData();
            InstrockSaveDataParam.FID = erpKey;
            List<ERPInstrockSaveDtlData> FEntity = new List<ERPInstrockSaveDtlData>();
            foreach (AsnDetail dtl in asn.AsnDetailList)
            {
                // Lines without an ERP entry key or a target warehouse are skipped entirely.
                if (dtl.ErpKey.IsNotEmpty() && dtl.ToErpWarehouse != null)
                {
                    ERPInstrockSaveDtlData data = new ERPInstrockSaveDtlData()
                    {
                        FEntryID = dtl.ErpKey,
                        FStockId = new Number
                        {
                            FNumber = dtl.ToErpWarehouse?.Code
                        }
                    };
                    // This overload queries stock settings once per qualifying line.
                    var item = this.Query<ItemStockData>().Where(p => p.ItemId == dtl.ItemId).FirstOrDefault();
                    if (item != null)
                    {
                        // Unlike the other overload, the lot number comes from the line's
                        // LotAtt04, not from configuration.
                        if (item.IsBatch == true) data.FLot = new Number { FNumber = dtl.LotAtt04 };
                        if (item.ShelfLife != null)
                        {
                            if (dtl.LotAtt01 != null) data.FProduceDate = dtl.LotAtt01.Value.ToString("yyyy-MM-dd HH:mm:ss");
                            if (dtl.LotAtt02 != null) data.FExpiryDate = dtl.LotAtt02.Value.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                    }
                    FEntity.Add(data);
                }

            }
            // When no line qualifies, FEntity is left unset instead of being an empty list.
            if (FEntity.Count > 0) InstrockSaveDataParam.FEntity = FEntity;
            UpLoadParam<ERPInstrockSaveData> upLoadParam = new UpLoadParam<ERPInstrockSaveData>(InstrockSaveDataParam);
            // Automatic submit and audit is turned off by passing the string "false".
            upLoadParam.IsAutoSubmitAndAudit = "false";
            upLoadParam.IsUserModelInit = true;
            return upLoadParam;
        }
    }
}
