/*
 * Reads portal ASNs for the list, detail and schedule views, and writes delivery figures back to
 * purchase orders. GetPtAsnDatas builds one filtered, sorted and paged query from PtAsnCriteria,
 * and the other Get methods look records up by id. UpdatePoDetailData loads the purchase-order
 * details linked to delivery lines through PurchaseOrderController, adjusts their quantities and
 * saves them together.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using System.Linq;
using CYVIVO.WMS.Receipt;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.CSM.Customers;

namespace CYVIVO.WMS.Portal.Receipt
{
    /// <summary>
    /// ASN控制器
    /// </summary>
    public class PtAsnController : DomainController
    {
        /// <summary>
        /// 按查询条件获取ASN
        /// </summary>
        public virtual EntityList<PtAsn> GetPtAsnDatas(PtAsnCriteria criteria)
        {
            var query = Query<PtAsn>();
            // A filter is added only when its criterion is set, and every added filter must hold;
            // text filters match substrings, so a No of "12" matches "A120".
            if (!string.IsNullOrEmpty(criteria.No))
                query.Where(p => p.No.Contains(criteria.No));
            if (!string.IsNullOrEmpty(criteria.SupplierCode))
                query.Where(p => p.SupplierCode.Contains(criteria.SupplierCode));
            if (!string.IsNullOrEmpty(criteria.SupplierName))
                query.Where(p => p.SupplierName.Contains(criteria.SupplierName));
            if (criteria.AsnState != null)
                query.Where(p => p.AsnState == criteria.AsnState);
            if (criteria.PrepareState != null)
                query.Where(p => p.PrepareState == criteria.PrepareState);
            // Date bounds are inclusive and either end may be left open, so a range with only
            // BeginValue keeps everything from that date on.
            if (criteria.ShipmentDate != null && criteria.ShipmentDate.BeginValue != null)
                query.Where(p => p.ShipmentDate >= criteria.ShipmentDate.BeginValue.Value);
            if (criteria.ShipmentDate != null && criteria.ShipmentDate.EndValue != null)
                query.Where(p => p.ShipmentDate <= criteria.ShipmentDate.EndValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue != null)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue != null)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            // 明细条件：采购订单号、物料
            if (!string.IsNullOrEmpty(criteria.OrderNo))
                query.Exists<PtAsnDetail>((a, d) => d.Where(p => p.AsnId == a.Id && p.OrderNo.Contains(criteria.OrderNo)));
            // Each detail condition is a separate Exists, so when OrderNo and ItemCode are both
            // given they can be met by different detail lines of the same ASN.
            if (!string.IsNullOrEmpty(criteria.ItemCode))
                query.Exists<PtAsnDetail>((a, d) => d.Where(p => p.AsnId == a.Id && p.ItemCode.Contains(criteria.ItemCode)));
            if (!string.IsNullOrEmpty(criteria.ItemName))
                query.Exists<PtAsnDetail>((a, d) => d.Where(p => p.AsnId == a.Id && p.ItemName.Contains(criteria.ItemName)));
            query.OrderBy(criteria.OrderInfoList);
            // Results are paged by PagingInfo, with view properties eager-loaded.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }


        /// <summary>
        /// 获取ASN清单
        /// </summary>
        /// <param name="asnIdList"></param>
        /// <returns></returns>
        public virtual EntityList<PtAsn> GetAsnList(List<double> asnIdList, EagerLoadOptions elo = null)
        {
            // Detail lines are eager-loaded only when no options are passed; options from a caller
            // replace this default entirely.
            if (elo == null)
            {
                elo = new EagerLoadOptions();
                elo.LoadWith(PtAsn.AsnDetailListProperty);
            }
            var result = this.Query<PtAsn>()
                .Where(p => asnIdList.Contains(p.Id)).ToList(null,elo);
            return result;
        }
        
        public virtual PtAsn GetPtAsnData(double ptAsnId)
        {
            return
                this.Query<PtAsn>()
                    .Where(p => p.Id==ptAsnId)
                    .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// No ordering is applied, so which schedule comes back for an ASN with several is not
        /// fixed here; the result is null when the ASN has none.
        /// </summary>
        public virtual PtAsnSchedule GetAsnSchedule(double asnId)
        {
            return
                this.Query<PtAsnSchedule>()
                    .Where(p => p.AsnId == asnId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual void UpdatePoDetailData(EntityList<PtAsnDeliveryDetail> asnDeliverys, GoodsPrepareState? goodsPrepareState)
        {
            // A null id compared with > 0 gives false, so delivery lines without a PO detail drop
            // out here and .Value cannot throw.
            List<double> ids = asnDeliverys
                .Where(p => p.PurchaseOrderDetailId > 0)
                .Select(p => p.PurchaseOrderDetailId.Value).ToList();

            //查询对应的采购订单明细
            var pods = AppRuntime.Service.Resolve<PurchaseOrderController>()
                .GetPurchaseOrderDetailListOrderBy(ids);
            if (pods.Count > 0)
            {
                pods.ForEach(p =>
                {
                    // Only the first delivery line that matches a PO detail is applied, even if
                    // several lines point at that detail.
                    var asnDelivery = asnDeliverys.FirstOrDefault(f => f.PurchaseOrderDetailId == p.Id);
                    if (asnDelivery != null)
                    {
                        // Example: DeliveredQty 100, ExpectQty 30 and NotReceiveQty 120 give
                        // DeliveredQty 70 and UnDeliveredQty 50.
                        p.DeliveredQty -= asnDelivery.ExpectQty;
                        p.UnDeliveredQty = p.NotReceiveQty - p.DeliveredQty;
                    }
                });
                RepositoryFactory.Save(pods);

            }
        }
    }
}
