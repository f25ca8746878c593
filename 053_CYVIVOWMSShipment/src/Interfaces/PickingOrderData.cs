/*
 * Holds one shipping order header as a pick list row: id, number, name, detail count, picking
 * quantity, an allow-out flag, order type, creation date, state, OutWorkFeedPoNo, a mark value and
 * an optional delivery date.
 */
using System;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class PickingOrderData
    {
        public double ShippingOrderId { get; set; }

        public string No { get; set; }

        public string Name { get; set; }

        public int DetailCount { get; set; }
        /// <summary>
        /// This quantity is a whole number, unlike the decimal quantities on the detail lines.
        /// </summary>
        public int PickingQty { get; set; }
        public bool IsAllowOut { get; set; }

        public string OrderType { get; set; }

        public DateTime CreateDate { get; set; }
        public string OrderState { get; set; }

        public string OutWorkFeedPoNo { get; set; }

        public string MarkVal { get; set; }

        public DateTime? DeliveryDate { get; set; }

    }
}
