/*
 * Per-item pair of a required Qty and HadQty, both decimal.
 */
namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
   public class RequireQtyDtlModel
    {
        public double ItemId { get; set; }

        public decimal Qty { get; set; }

        public decimal HadQty { get; set; }
    }
}
