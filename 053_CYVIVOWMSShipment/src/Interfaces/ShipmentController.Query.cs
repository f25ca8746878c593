/*
 * Supplies the order lists for manual and merged picking. Both methods query released shipping
 * orders in one warehouse whose state still allows picking, narrow them by optional inputs, and
 * return one page with related rows eager-loaded. Manual picking matches the day on creation date
 * and loads detail lines. Merged picking matches the day on delivery date and loads assignment
 * lines.
 */
using System;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 人工拣货、合并拣货：取可拣货的发运单
    /// </summary>
    public partial class ShipmentController
    {
        /// <summary>
        /// 人工拣货：仓库内已下发、尚可拣货（审核、部分分配、部分拣货、部分发货）的发运单
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyword">发运单号关键字</param>
        /// <param name="createDate">创建日期（当天）</param>
        /// <param name="erpSubInvId">明细的来源Erp子库Id</param>
        /// <param name="isSupplierReturn">只取供应商退货单</param>
        /// <param name="isEnableItemManager">只取当前用户为物料管理员的单据</param>
        /// <param name="pagingInfo">分页</param>
        public virtual EntityList<ShippingOrder> GetManualPickingOrder(double warehouseId, string keyword, DateTime? createDate, double? erpSubInvId,
            bool isSupplierReturn, bool isEnableItemManager, PagingInfo pagingInfo)
        {
            // Audited and PartDelivery orders are accepted here but fully assigned (Assign) orders
            // are not; merged picking below uses a different set of states.
            var query = Query<ShippingOrder>().Where(p => p.ShippingWareHouseId == warehouseId && p.IsRelease
                && (p.OrderState == ShippingOrderState.Audited || p.OrderState == ShippingOrderState.PartAssign
                    || p.OrderState == ShippingOrderState.PartPicking || p.OrderState == ShippingOrderState.PartDelivery));
            if (!string.IsNullOrEmpty(keyword)) query.Where(p => p.No.Contains(keyword));
            if (createDate.HasValue)
            {
                // The date is cut to midnight and the range is half-open, so an input at 15:30
                // covers its whole day from 00:00 up to, but not including, the next day's 00:00.
                var begin = createDate.Value.Date;
                var end = begin.AddDays(1);
                query.Where(p => p.CreateDate >= begin && p.CreateDate < end);
            }
            if (isSupplierReturn) query.Where(p => p.OrderType == OrderType.SupplierReturn);
            if (isEnableItemManager)
            {
                var userName = AppRuntime.Identity.Name;
                query.Where(p => p.ItemManagerName == userName);
            }
            if (erpSubInvId.HasValue)
            {
                var subInvId = erpSubInvId.Value;
                // Detail rows for the given source sub-inventory are loaded into memory first, and
                // their parent order ids are made distinct so each order appears once in the id
                // set.
                var soIds = Query<ShippingOrderDetail>().Where(p => p.SourceErpWarehouseId == subInvId).ToList()
                    .Select(p => p.ShippingOrderId).Distinct().ToList();
                query.Where(p => soIds.Contains(p.Id));
            }
            query.OrderByDescending(p => p.CreateDate);
            // Detail lines and view properties are loaded together with the page of orders.
            var elo = new EagerLoadOptions();
            elo.LoadWith(ShippingOrder.ShippingOrderDetailListProperty);
            elo.LoadWithViewProperty();
            // Paging is applied by ToList together with the eager-load options, so only the
            // requested page is returned.
            return query.ToList(pagingInfo, elo);
        }

        /// <summary>
        /// 合并拣货：仓库内已下发、已分配待拣货（部分分配、分配、部分拣货）的发运单
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyword">发运单号关键字</param>
        /// <param name="shippingDate">发货日期（当天）</param>
        /// <param name="pagingInfo">分页</param>
        public virtual EntityList<ShippingOrder> GetMergePickingOrder(double warehouseId, string keyword, DateTime? shippingDate, PagingInfo pagingInfo)
        {
            // Unlike manual picking, fully assigned orders are included, while Audited and
            // PartDelivery orders are excluded.
            var query = Query<ShippingOrder>().Where(p => p.ShippingWareHouseId == warehouseId && p.IsRelease
                && (p.OrderState == ShippingOrderState.PartAssign || p.OrderState == ShippingOrderState.Assign || p.OrderState == ShippingOrderState.PartPicking));
            if (!string.IsNullOrEmpty(keyword)) query.Where(p => p.No.Contains(keyword));
            if (shippingDate.HasValue)
            {
                var begin = shippingDate.Value.Date;
                var end = begin.AddDays(1);
                // The day is matched on DeliveryDate rather than CreateDate, with the same
                // midnight-to-midnight half-open range.
                query.Where(p => p.DeliveryDate >= begin && p.DeliveryDate < end);
            }
            var elo = new EagerLoadOptions();
            // Assignment lines are loaded here instead of detail lines.
            elo.LoadWith(ShippingOrder.ShippingOrderAssignListProperty);
            elo.LoadWithViewProperty();
            return query.ToList(pagingInfo, elo);
        }
    }
}
