/*
 * Finds the earliest require date among the uncancelled detail lines that match one shipping order
 * id and one item id, and uses it as that item's expiration.
 */
using System;
using System.Linq;

using CYVIVO.Domain;
using CYVIVO.ShipPlan.ShippingInCns;
using CYVIVO.ShipPlan.ShippingNoticePlans;

namespace CYVIVO.WMS.Shipment.Packings
{
    /// <summary>
    /// 处理明细的计算
    /// </summary>
    public static class ShippingInCnDetailExtension
    {
        /// <summary>
        /// 时效：该发运单该物料未取消的处理明细中最早的需求日期；没有明细时为空
        /// </summary>
        public static DateTime? ComputeExpiration(this EntityList<ShippingInCnDetail> details, double shippingOrderId, double itemId)
        {
            var dates = details.Where(t => t.ShippingOrderId == shippingOrderId && t.ItemId == itemId && t.LineState != LineState.Canceled)
                .Select(t => t.RequireDate).ToList();
            // Min on an empty sequence of non-nullable values throws, so the empty case is
            // answered first. For example, uncancelled lines due on day 5 and day 2 give day 2.
            return dates.Count == 0 ? (DateTime?)null : dates.Min();
        }
    }
}
