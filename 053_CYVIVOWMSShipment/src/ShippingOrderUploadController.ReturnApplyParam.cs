/*
 * Turns a shipping order and its picking assignments into ERP upload payloads for supplier
 * returns, and writes the ERP's reply back onto the order. FromAsnSupplierReturnCreateUpLoadParam
 * builds one return-receipt entry per assignment group, with quantities, dates, lot and serial
 * numbers. CreatePurMrAppUpLoadParam builds a return-application bill with one line per
 * assignment. SetErpkey is called with the ERP response code. It stores the bill key and number on
 * the order, and an entry id on each assignment whose group key matches a returned link id. It
 * then returns every assignment's ErpKey by assignment Id.
 */
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.ErpUpdaLoad.Data;
using CYVIVO.EventMessages.ErpUpdaLoad.Data.ShippingOrderParams;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderUploadController:DomainController
    {
        /// <summary>
        /// 供应商退料单回传
        /// </summary>
        public virtual UpLoadParam<FromAsnSupplierReturnSaveParam> FromAsnSupplierReturnCreateUpLoadParam(ShippingOrder so, Dictionary<string, List<ShippingOrderAssign>> assignDic, Dictionary<string, List<ShippingOrderSn>> snDic)
        {
            FromAsnSupplierReturnSaveParam upLoadEntity = new FromAsnSupplierReturnSaveParam();
            List<ASN_FPURMRBENTRY> fpurmrbentry = new List<ASN_FPURMRBENTRY>();
            upLoadEntity.FID = so.ErpKey;
            upLoadEntity.F_evtatro_MOMTLDH = so.No;
            // Details are loaded once for all groups; each group later filters this list instead
            // of querying again.
            var detailIds = assignDic.SelectMany(p => p.Value).Select(s => s.ShippingOrderDetailId).Distinct().ToList();
            var details = Query<ShippingOrderDetail>().Where(p => detailIds.Contains(p.Id)).ToList();
            var asnDeliveryIds = details.Where(p => p.SampleDestructQty > 0 && p.AsnDeliveryDetailId != null).Select(p => p.AsnDeliveryDetailId).Distinct().ToList();
            // Finds other details in Delivery state that share an ASN delivery detail with a
            // sample-destroyed detail here and have shipped nothing; their ExpectQty is added to
            // the return quantity.
            var otherDetails = Query<ShippingOrderDetail>().Where(p => p.OrderState == ShippingOrderState.Delivery && asnDeliveryIds.Contains(p.AsnDeliveryDetailId) && p.ShippingQty <= 0).ToList();
            var otherDetailDic = otherDetails.GroupBy(p => p.AsnDeliveryDetailId).ToDictionary(s => s.Key, p => p.Sum(q => q.ExpectQty));
            // Each key of assignDic becomes one entry's FEntryID, so the caller groups assignments
            // by ERP entry id.
            foreach (var dic in assignDic)
            {
                var singleDic = dic.Value;
                var dtlIds = singleDic.Select(s => s.ShippingOrderDetailId).Distinct().ToList();
                var dtls = details.Where(p => dtlIds.Contains(p.Id)).ToList();
                var deliveryIds = dtls.Where(p => p.SampleDestructQty > 0 && p.AsnDeliveryDetailId != null).Select(p => p.AsnDeliveryDetailId).Distinct().ToList();
                decimal otherPickingQty = 0;
                if (deliveryIds.Count > 0)
                {
                    foreach (var id in deliveryIds)
                    {
                        if (otherDetailDic.TryGetValue(id, out var otherQty))
                        {
                            otherPickingQty += otherQty;
                            // Zeroing after use makes each ASN delivery detail's extra quantity
                            // count only once, even when several groups share it.
                            otherDetailDic[id] = 0;
                        }
                    }

                }
                // Stock settings come from the group's first assignment, so every assignment in a
                // group is expected to have the same item.
                var itemStockData =  Query<ItemStockData>().Where(p => p.ItemId == dic.Value.First().ItemId).FirstOrDefault();
                var fpurEn = new ASN_FPURMRBENTRY()
                {
                    FEntryID = dic.Key,
                    FRMREALQTY = singleDic.Sum(s => s.PickingQty).Value + dtls.Sum(s => s.ExpectQty + s.DestroyQty - s.PickingQty) + otherPickingQty,
                };
                var produceTime = DateTime.Now;
                var expirationTime = produceTime.AddDays(365);
                // Both dates are sent only when the item has a shelf life. The 365-day default for
                // expirationTime is then always replaced by ComputeEndDate.
                if (itemStockData !=null && itemStockData.ShelfLife!=null)
                {
                    expirationTime = AppRuntime.Service.Resolve<ItemExtController>().ComputeEndDate(itemStockData, produceTime);
                    fpurEn.FProduceDate = produceTime.ToString();
                    fpurEn.FEXPIRYDATE = expirationTime.ToString();
                }
                             
                var assign = singleDic.FirstOrDefault();
                if (itemStockData?.IsBatch == true)
                {
                    // The lot is taken from the first assignment's picking lot, even if the group
                    // has several.
                    fpurEn.FLot = new Number { FNumber = assign?.PickingLot?.LotAtt04 };
                }

                var fpurEnSubList = new List<BaseSerialSubEntity>();

                foreach (var ass in singleDic)
                {
                    // Serials are added only for serial-managed items and only for assignments
                    // present in snDic; otherwise the entry gets an empty serial list.
                    if (CheckItemIsSnManage(ass.ItemId))
                    {
                        if (snDic.TryGetValue(ass.AssignId, out var snList))
                        {
                            foreach (var sn in snList)
                            {
                                var fpurOne = new BaseSerialSubEntity
                                {
                                    FSerialNo = sn.SN,
                                };
                                fpurEnSubList.Add(fpurOne);
                            }
                        }
                    
                    }                 
                }
                fpurEn.FSerialSubEntity = fpurEnSubList;
                fpurmrbentry.Add(fpurEn);
            }
            upLoadEntity.FPURMRBENTRY = fpurmrbentry;
            return new UpLoadParam<FromAsnSupplierReturnSaveParam>(upLoadEntity);
        }


        /// <summary>
        /// 上传ERP退料申请单
        /// </summary>
        public virtual UpLoadParam<PurMrAppCreateParam> CreatePurMrAppUpLoadParam(ShippingOrder so, List<ShippingOrderAssign> assignList)
        {
            PurMrAppCreateParam paramEntity = new PurMrAppCreateParam();

            // One assignment with source type 自有 is enough to pick the first bill type for the
            // whole bill.
            if ( assignList.Any(p => p.ItemSourceType == ItemSourceType.自有))
                paramEntity.FBillTypeID = new Number { FNumber = "TLSQDD01_SYS" };
            else
                paramEntity.FBillTypeID = new Number { FNumber = "TLSQDD03_SYS" };
            paramEntity.FDate = so.UpdateDate.ToString();
            // The single external id of the inventory organisation fills the application,
            // requiring and purchasing organisations and the settle type.
            var invOrgNo = AppRuntime.Service.Resolve<CYVIVO.Core.InvOrgExt.InvOrgExtController>().GetExternalId();
            paramEntity.FAPPORGID = new Number { FNumber = invOrgNo };
            paramEntity.FRequireOrgId = new Number { FNumber = invOrgNo };
            paramEntity.FRMTYPE = "B";
            paramEntity.FRMMODE = "B";
            paramEntity.FPURCHASEORGID = new Number { FNumber = invOrgNo };
            // A missing supplier sends a null supplier number rather than failing.
            paramEntity.FSUPPLIERID = new Number { FNumber = so.Supplier?.Code };
            paramEntity.F_SubEntity_FIN = new FSubEntityFin()
            {
                FSettleTypeId = new Number { FNumber = invOrgNo },
                FLOCALCURRID = new Number { FNumber = "PRE001" },
                FExchangeTypeId = new Number { FNumber = "HLTX01_SYS" },
                FISPRICEEXCLUDETAX = true
            };
            List<FPurMrAppEntity> list = new List<FPurMrAppEntity>();
            // One entry per assignment, with no merging by item. A null ShippingQty throws
            // InvalidOperationException.
            foreach (var assign in assignList)
            {
                // stockData may be missing for an item, and then no lot is sent for that
                // entry.
                var stockData = Query<ItemStockData>().Where(p => p.ItemId == assign.ItemId).FirstOrDefault();
                FPurMrAppEntity en = new FPurMrAppEntity()
                {
                    FMATERIALID = new Number { FNumber = assign.ItemCode },
                    FMRAPPQTY = assign.ShippingQty.Value
                };
                // The warehouse is left unset when the picking location has no ERP warehouse.
                if (assign.PickingStorageLocation?.ErpWarehouse != null)
                    en.FStockId = new Number { FNumber = assign.PickingStorageLocation?.ErpWarehouse.Code };
                if (stockData?.IsBatch == true)
                    en.FLot = new Number { FNumber = assign.PickingLot?.LotAtt04 };
                list.Add(en);
            }
            paramEntity.FEntity = list;
            return new UpLoadParam<PurMrAppCreateParam>(paramEntity);
        }


        /// <summary>
        /// 写入ERPKey
        /// </summary>
        public virtual Dictionary<double, string> SetErpkey(string ResponseCode, ShippingOrder order, Dictionary<string, List<ShippingOrderAssign>> assignDic)
        {
            // Reads the ERP result for the "PUR_MRB" bill identified by ResponseCode.
            var erpResult = AppRuntime.Service.Resolve<IErpUpload>().GetReceiveBillRes<PurMrbRes>("PUR_MRB", ResponseCode, new PurMrbRes());

            if (erpResult.IsSuccess)
            {
                // First() below throws if the successful result carries no rows.
                var eRPResult = erpResult.Result as List<PurMrbRes>;
                using (SingleTransactionScope tran = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
                {
                    //回写ErpKey
                    DB.Update<ShippingOrder>()
                    .Set(s => s.ErpKey, ResponseCode)
                    .Set(s => s.ErpNo, eRPResult.First().FBillNo)
                    .Where(s => s.Id == order.Id)
                    .Execute();

                    // Only details with a SourceKey take part; that key is matched against
                    // assignDic keys and the ERP link ids.
                    var delivDic = order.ShippingOrderDetailList.Where(p => p.SourceKey != null).GroupBy(p => p.SourceKey).ToDictionary(s => s.Key, p => p.ToList());

                    foreach (var deliv in delivDic)
                    {
                        if (assignDic.TryGetValue(deliv.Key, out var orderAssigns))
                        {
                            // If no ERP row links to this source key, its assignments keep their
                            // current ErpKey.
                            var res = eRPResult.Where(s => s.FPURMRBENTRY_Link_FSId == deliv.Key).FirstOrDefault();
                            if (res != null)
                            {
                                for (int i = 0; i < orderAssigns.Count; i++)
                                {
                                    // The in-memory assignment is updated along with the database
                                    // row.
                                    orderAssigns[i].ErpKey = res.FPURMRBENTRY_Fentryid;
                                    //回写ErpKey
                                    DB.Update<ShippingOrderAssign>()
                                    .Set(s => s.ErpKey, res.FPURMRBENTRY_Fentryid)
                                    .Where(s => s.Id == orderAssigns[i].Id)
                                    .Execute();
                                }
                            }
                        }
                    }

                    // Reached only after every update has run; an exception before this leaves the
                    // scope uncompleted when it is disposed.
                    tran.Complete();
                }
            }

            // Runs whether or not the ERP call succeeded; on failure it returns the keys
            // unchanged. Values come from the ErpKey on the order's own assignment list.
            // ToDictionary throws if two assignments share an Id.
            var assignErpKeyDic = order.ShippingOrderAssignList.ToDictionary(TempN => TempN.Id, TempN => TempN.ErpKey);
            return assignErpKeyDic;
        }
    }
}
