/*
 * Query helpers for shipping-related records. The two criteria searches build one query, adding a
 * substring or equality filter for each criterion that is filled in. They then apply the caller's
 * ordering and paging and load view properties. Filters on detail fields are first resolved into a
 * set of order ids. The other helpers delete cost-center detail rows by order id and look up a lot
 * by exact code.
 */
using CYVIVO.Domain;
using CYVIVO.WMS.Shipment.Shipment;
using System.Linq;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 发运单控制器：查询实体对应的查询
    /// </summary>
    public partial class ShippingOrderController
    {
        /// <summary>
        /// 按查询条件获取虚拟仓出库单
        /// </summary>
        public virtual EntityList<VirtualWhOutSo> GetVirtualWhOutSos(VirtualWhOutSoCriteria criteria)
        {
            var query = Query<VirtualWhOutSo>();
            // Text criteria match as substrings through Contains, not as exact values.
            if (!string.IsNullOrEmpty(criteria.No)) query.Where(p => p.No.Contains(criteria.No));
            if (!string.IsNullOrEmpty(criteria.OrderNo)) query.Where(p => p.SourceNo.Contains(criteria.OrderNo));
            if (criteria.ShippingWarehouseId.HasValue) query.Where(p => p.ShippingWareHouseId == criteria.ShippingWarehouseId.Value);
            if (!string.IsNullOrEmpty(criteria.TransportNo)) query.Where(p => p.TransportNo.Contains(criteria.TransportNo));
            if (criteria.Type.HasValue) query.Where(p => p.OrderType == criteria.Type.Value);
            if (!string.IsNullOrEmpty(criteria.CustomerCode)) query.Where(p => p.Customer.Code.Contains(criteria.CustomerCode));
            if (!string.IsNullOrEmpty(criteria.ShipperCode)) query.Where(p => p.ShipperCode.Contains(criteria.ShipperCode));
            if (criteria.State.HasValue) query.Where(p => p.OrderState == criteria.State.Value);
            if (criteria.CreateById.HasValue) query.Where(p => p.CreateBy == criteria.CreateById.Value);
            // Both date bounds are inclusive, and either can be given alone.
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue.HasValue) query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue.HasValue) query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);

            // 物料、发货日期在明细上：先取符合的明细所属单据
            bool byItem = !string.IsNullOrEmpty(criteria.ItemCode);
            // A ShippingDate criterion with neither bound set is ignored, as if absent.
            bool byShipDate = criteria.ShippingDate != null && (criteria.ShippingDate.BeginValue.HasValue || criteria.ShippingDate.EndValue.HasValue);
            if (byItem || byShipDate)
            {
                var dtlQuery = Query<VirtualWhOutSoDetail>();
                if (byItem) dtlQuery.Where(p => p.Item.Code.Contains(criteria.ItemCode));
                if (byShipDate && criteria.ShippingDate.BeginValue.HasValue) dtlQuery.Where(p => p.ShippingDate >= criteria.ShippingDate.BeginValue.Value);
                if (byShipDate && criteria.ShippingDate.EndValue.HasValue) dtlQuery.Where(p => p.ShippingDate <= criteria.ShippingDate.EndValue.Value);
                // Matching details are loaded and reduced to distinct order ids; when none match,
                // the id list is empty and the search returns no orders.
                var soIds = dtlQuery.ToList().Select(p => p.ShippingOrderId).Distinct().ToList();
                query.Where(p => soIds.Contains(p.Id));
            }

            // Ordering and paging come after every filter, so a page holds only rows that passed
            // all of them.
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 删除成本中心领料单的全部明细
        /// </summary>
        public virtual void DeleteCostCenterSoDetailByCostCenterSoId(double costCenterSoId)
        {
            // Rows are removed by one delete statement on the order id without loading them; an id
            // with no details deletes nothing.
            DB.Delete<CostCenterSODetail>().Where(p => p.ShippingOrderId == costCenterSoId).Execute();
        }

        /// <summary>
        /// 按批次号获取批次，不存在时为空
        /// </summary>
        public virtual CYVIVO.Inventory.Commom.Lot GetLot(string lotCode)
        {
            // Exact code match; FirstOrDefault yields null when no lot has this code.
            return Query<CYVIVO.Inventory.Commom.Lot>().Where(p => p.Code == lotCode).FirstOrDefault();
        }

        /// <summary>
        /// 按查询条件获取裁切物料绑定记录
        /// </summary>
        public virtual EntityList<CutingItem> GetCutingItems(CutingItemCriteria criteria)
        {
            var query = Query<CutingItem>();
            if (!string.IsNullOrEmpty(criteria.MainSn)) query.Where(p => p.MainSn.SN.Contains(criteria.MainSn));
            if (!string.IsNullOrEmpty(criteria.BindASn)) query.Where(p => p.BindASn.SN.Contains(criteria.BindASn));
            // The customer, sales order and order-number filters reach through the bound serial's
            // shipping order or detail, not through the main serial.
            if (criteria.CustomerId.HasValue) query.Where(p => p.BindASn.ShippingOrder.CustomerId == criteria.CustomerId.Value);
            if (!string.IsNullOrEmpty(criteria.SaleoutNo)) query.Where(p => p.BindASn.ShippingOrderDetail.SaleOrderNo.Contains(criteria.SaleoutNo));
            if (!string.IsNullOrEmpty(criteria.ShippingNoticeNo)) query.Where(p => p.BindASn.ShippingOrder.SourceNo.Contains(criteria.ShippingNoticeNo));
            if (!string.IsNullOrEmpty(criteria.ShippingOrderNo)) query.Where(p => p.BindASn.ShippingOrder.No.Contains(criteria.ShippingOrderNo));

            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
