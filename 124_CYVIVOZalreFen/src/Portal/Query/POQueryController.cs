/*
 * Builds the portal's incremental feed of purchase orders and their detail lines, read through the
 * PurchaseOrderWithDelete views, which carry an IsPhantom flag. PortalGetPurchaseOrders first
 * loads the matching order headers in UpdateDate order. It then loads the detail rows for all of
 * those orders at once and groups them by order Id. Finally it copies each header, and its lines
 * sorted by LineNo, into POInfoData and PODetailInfo objects. The method only reads: it does not
 * write PortalSyncTime or any other field back.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.ZalreFen.Datas;
using CYVIVO.Api;

namespace CYVIVO.ZalreFen.Portal.Query
{
    public class POQueryController :DomainController
    {
        /// <summary>
        /// 获取采购订单信息列表
        /// </summary>
        /// <param name="lastUpateDate">最后更新时间</param>
        /// <returns>采购订单信息列表</returns>
        [ApiService("获取获取采购订单")]
        [ApiReturn("获取采购订单")]
        public virtual List<POInfoData> PortalGetPurchaseOrders(
            [ApiParameter("最后更新时间")] DateTime lastUpateDate)
        {
            var logoption = new EagerLoadOptions();
            logoption.LoadWithViewProperty();
            var query = this.Query<PurchaseOrderWithDelete>();
            // Keeps orders that have never been synced to the portal (PortalSyncTime null) or that
            // changed after their last sync.
            query.Where(p => (p.PortalSyncTime == null || p.UpdateDate > p.PortalSyncTime));
            // The comparison is strict, so an order whose UpdateDate equals lastUpateDate is left
            // out. Sorting by UpdateDate puts the newest change last in the returned list.
            query.Where(p => p.UpdateDate > lastUpateDate).OrderBy(p => p.UpdateDate);
            // Null paging loads every matching order, with view properties eagerly loaded.
            var listPo = query.ToList(null, logoption);
            
            var poInfoList = new List<POInfoData>();
            // Details are fetched through SplitContains over the order Ids rather than one query
            // per order. They are grouped into a dictionary keyed by PurchaseOrderId, so orders
            // with no lines get no key at all.
            var dicDetailList = listPo.Select(p => p.Id).ToList()
                .SplitContains(pIds => this.Query<PurchaseOrderDetailWithDelete>().Where(p => pIds.Contains(p.PurchaseOrderId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty())).GroupBy(p => p.PurchaseOrderId).ToDictionary(p => p.Key, s => s.ToList().AsEntityList());

            foreach (var item in listPo)
            {
                var oData = new POInfoData();
                oData.Id = item.Id;
                // IsPhantom is a string flag. Only the exact value "1" marks a deleted order; null
                // or any other value maps to false.
                oData.IsDelete = item.IsPhantom == "1" ? true : false;
                oData.No = item.No;
                oData.AuditDate = item.AuditDate;
                oData.ReceiveQty = item.ReceiveQty;
                oData.SourceType = item.SourceType;
                oData.ReceivingWarehouseId = item.ReceivingWarehouseId;
                oData.ReceivingWarehouseCode = item.WarehouseCode;
                oData.PoState = item.State;
                oData.SupplierId = item.SupplierId;
                oData.SupplierCode = item.SupplierCode;
                oData.OrderType = item.OrderType;
                oData.AuditorId = item.AuditorId;
                oData.AuditorCode = item.AuditorCode;
                oData.MerchandiserId = item.MerchandiserId;
                oData.MerchandiserCode = item.MerchandiserCode;
                oData.SourceKey = item.SourceKey;
                oData.FMRPCloseStatus = item.FMRPCloseStatus;
                oData.UpdateDate = item.UpdateDate;
                // An order missing from the dictionary, or with an empty group, keeps
                // PODetailInfoList at whatever POInfoData sets by default; no empty list is
                // created here.
                EntityList<PurchaseOrderDetailWithDelete> ctList = null;
                if (dicDetailList.ContainsKey(item.Id))
                {
                    ctList = dicDetailList[item.Id];
                }

                if (ctList != null && ctList.Count > 0)
                {
                    oData.PODetailInfoList = new List<PODetailInfo>();
                    // Lines are sorted by LineNo here because the detail query above applies no
                    // ordering.
                    foreach (var deatil in ctList.OrderBy(f => f.LineNo))
                    {
                        var ctData = new PODetailInfo();
                        ctData.Id = deatil.Id;
                        ctData.LineNo = deatil.LineNo;
                        // Same rule as the header: only "1" counts as deleted.
                        ctData.IsDelete = deatil.IsPhantom == "1" ? true : false;
                        ctData.Quantity = deatil.Quantity;
                        ctData.UnitPrice = deatil.UnitPrice;
                        ctData.DeliveryDate = deatil.DeliveryDate;
                        ctData.ReceiveQty = deatil.ReceiveQty;
                        ctData.FirstReceiveQty = deatil.FirstReceiveQty;
                        ctData.NotReceiveQty = deatil.NotReceiveQty;
                        ctData.RejectedQty = deatil.RejectedQty;
                        ctData.ItemId = deatil.ItemId;
                        ctData.ItemCode = deatil.ItemCode;
                        ctData.DeliveredQty = deatil.DeliveredQty;
                        ctData.UnDeliveredQty = deatil.UnDeliveredQty;
                        ctData.CreateReturnQty = deatil.CreateReturnQty;
                        ctData.UnCreateReturnQty = deatil.UnCreateReturnQty;
                        ctData.ItemExtProp = deatil.ItemExtProp;
                        ctData.ItemExtPropName = deatil.ItemExtPropName;
                        ctData.SourceKey = deatil.SourceKey;
                        ctData.PurchaseQty = deatil.PurchaseQty;
                        ctData.PurchaseUnit = deatil.PurchaseUnit;
                        ctData.Numerator = deatil.Numerator;
                        ctData.Denominator = deatil.Denominator;
                        ctData.PurchaseReceiveQty = deatil.PurchaseReceiveQty;
                        ctData.PurchaseNotReceiveQty = deatil.PurchaseNotReceiveQty;
                        ctData.PurchaseRejectedQty = deatil.PurchaseRejectedQty;
                        ctData.PsType = deatil.PsType;
                        ctData.FDeliveryMaxQty = deatil.FDeliveryMaxQty;
                        // A null status on the entity becomes the default value of its underlying
                        // type.
                        ctData.FMRPCloseStatus = deatil.FMRPCloseStatus.GetValueOrDefault();
                        ctData.FMrpTerminateStatus = deatil.FMrpTerminateStatus.GetValueOrDefault();
                        oData.PODetailInfoList.Add(ctData);
                    }
                }

                poInfoList.Add(oData);
            }

            return poInfoList;
            
        }
    }
}
