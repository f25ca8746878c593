/*
 * Holds the same header and assignment rows as the flat manual pick order, but groups detail lines
 * in a dictionary of lists keyed by a double id.
 */
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class MunualPickOrderItemGroupData
    {
        public PickingOrderData ShippingOrder { get; set; }

        public Dictionary<double, List<MunualPickOrderDtlData>> Details { get; set; }=new Dictionary<double, List<MunualPickOrderDtlData>>();

        public List<MunualPickAssignData> Assigneds { get; set; }= new List<MunualPickAssignData>();
    }
}
