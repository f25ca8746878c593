/*
 * Describes one onhand row in a pick submit: its id, the order detail id, quantity, source and
 * target location and LPN, lot, and item ext prop value and name. Neither LPN here has a "*"
 * fallback.
 */
namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class SubmitOnhandData
    {
        public double Id { get; set; }
        public double SoDtlId { get; set; }
        public decimal PickingQty { get; set; }
        public string SourceLocCode { get; set; }
        public string SourceLpn { get; set; }
        public string TargetLocCode { get; set; }
        public string TargetLpn { get; set; }
        public string Lot { get; set; }


        public string ItemExtProp { get; set; }
        public string ItemExtPropName { get; set; }
    }
}
