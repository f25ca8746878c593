/*
 * Fetches one page of shipping orders for a warehouse that are neither delivered nor cancelled,
 * with their details and allocation lines loaded in the same call.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController
    {
        /// <summary>
        /// 按单发货：按仓库、关键字（SO单号、来源单号、客户名称）、交货日期取未发完的发运单，
        /// 带明细与分配明细
        /// </summary>
        public virtual EntityList<ShippingOrder> GetDeliveryData(double warehouseId, string keyword, DateTime? shippingDate, PagingInfo pagingInfo)
        {
            // Only Delivery and Cancel are left out, so orders still in the Create state are
            // listed here.
            var query = Query<ShippingOrder>().Where(p => p.ShippingWareHouseId == warehouseId
                && p.OrderState != ShippingOrderState.Delivery && p.OrderState != ShippingOrderState.Cancel);
            if (!string.IsNullOrEmpty(keyword))
            {
                query.Where(p => p.No.Contains(keyword) || p.SourceNo.Contains(keyword) || p.Customer.Name.Contains(keyword));
            }
            if (shippingDate.HasValue)
            {
                // Dropping the time and stopping before the next midnight matches any delivery
                // time on that calendar day, whatever time of day shippingDate carries.
                var day = shippingDate.Value.Date;
                var nextDay = day.AddDays(1);
                query.Where(p => p.DeliveryDate >= day && p.DeliveryDate < nextDay);
            }
            var eagerLoad = new EagerLoadOptions().LoadWithViewProperty();
            eagerLoad.LoadWith(ShippingOrder.ShippingOrderDetailListProperty);
            eagerLoad.LoadWith(ShippingOrder.ShippingOrderAssignListProperty);
            return query.ToList(pagingInfo, eagerLoad);
        }
    }
}
