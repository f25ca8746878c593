/*
 * Carries one binding row as flat properties: a shipping order and its wave shipping order by id
 * and number, customer, item and total quantities, a grid number, a container, and the wave plan
 * and sow station by id and code.
 */
namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class BindData
    {
        public double ShippingOrderId { get; set; }
        public double WaveShippingOrderId { get; set; }
        public string ShippingOrderNo { get; set; }
        public string Customer { get; set; }
        public decimal ItemQty { get; set; }
        public decimal Qty { get; set; }
        public int GridNo { get; set; }
        public string Container { get; set; }
        public double WavePlanId { get; set; }
        public double SowStationId { get; set; }
        public string SowStationCode { get; set; }
        public string WavePlanCode { get; set; }
    }
}
