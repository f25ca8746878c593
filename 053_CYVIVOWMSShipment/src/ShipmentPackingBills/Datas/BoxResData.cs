using System;

namespace CYVIVO.WMS.Shipment.ShipmentPackingBills.Datas
{
    /// <summary>
    /// 箱码包装数据
    /// </summary>
    [Serializable]
    public class BoxResData
    {
        /// <summary>
        /// Bill-level fields come from the packing requirement bill. BoxData describes only the one
        /// scanned box.
        /// </summary>
        public double BillId { get; set; }
        public String BillNo { get; set; }
        public Decimal FullWeight { get; set; }
        public Decimal FullBubbleWeight { get; set; }
        public String CustomerCode { get; set; }
        public String CustomerName { get; set; }
        public BoxData BoxData { get; set; }
    }

    [Serializable]
    public class BoxData
    {
        public double Id { get; set; }
        public string No { get; set; }
        public decimal Weight { get; set; }
        public decimal BubbleWeight { get; set; }
    }
}
