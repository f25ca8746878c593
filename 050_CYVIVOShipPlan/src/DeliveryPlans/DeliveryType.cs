/*
 * Delivery modes: by order (0) or from stock (1).
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.ShipPlan.DeliveryPlans
{
    public enum DeliveryType
    {
        /// <summary>
        /// 按订单发货
        /// </summary>
        [Label("按订单发货")]
        Order = 0,

        /// <summary>
        /// 库存发货
        /// </summary>
        [Label("库存发货")]
        Stock = 1,
        /// <summary>
        /// Normal shares value 0 with Order, so the two compare equal.
        /// </summary>
        Normal = Order,
    }
}
