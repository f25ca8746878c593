/*
 * Holds one order header row with its id, number, name, detail line count, delivery quantity,
 * order type and a mark value.
 */
namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 出货单带出SN表头装箱数据
    /// </summary>
    public class DeliveryData
    {
        public double Id { get; set; }
        public string No { get; set; }
        public string Name { get; set; }
        public int DetailCount { get; set; }
        public decimal DeliveryQty { get; set; }
        public string OrderType { get; set; }

        public string MarkVal { get; set; }
    }
}
