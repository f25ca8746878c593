/*
 * Holds one pick record for unpicking: the shipping assignment id; the item by id, code and name;
 * the pick location, onhand and lot ids with location and lot codes; the order number; and a
 * target location code.
 */
namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class UnPickingData
    {
        public double ShippingAssignId { get;  set; }
        public double ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public double PickLocId { get; set; }
        public string PickLocCode { get; set; }
        public double PickOnhandId { get; set; }
        public double PickLotId { get;set; }

        public string PickLotCode { get; set; }
        public string ShippingOrderNo { get; set; }

        public string ToLocCode { get; set; }
    }
}
