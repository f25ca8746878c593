/*
 * Pairs one order header with its unpick assignment rows; the row list starts empty.
 */
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class UnPickOrderData
    {
        public PickingOrderData ShippingOrder { get; set; }

        public List<UnPickSoOrderAssignData> UnPickSoOrderAssigns { get; set; } = new List<UnPickSoOrderAssignData>();
    }
}
