/*
 * Groups one picking order header with its detail lines and its assignment rows; both lists start
 * empty on construction.
 */
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class MunualPickOrderData
    {
        public PickingOrderData ShippingOrder { get; set; }

        public List<MunualPickOrderDtlData> Details { get; set; }=new List<MunualPickOrderDtlData>();

        public List<MunualPickAssignData> Assigneds { get; set; }= new List<MunualPickAssignData>();
    }
}
