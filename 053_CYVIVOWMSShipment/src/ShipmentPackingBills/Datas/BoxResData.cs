using System;

namespace CYVIVO.WMS.Shipment.ShipmentPackingBills.Datas
{
    /// <summary>
    /// Reply to ScanBoxNo. The Full* weights are bill totals, not sums of the boxes scanned so far.
    /// </summary>
    [Serializable]
    public class BoxResData
    {
        /// <summary>
        /// 装箱单Id
        /// </summary>
        public double BillId { get; set; }
        /// <summary>
        /// 装箱单号
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 已装总重量
        /// </summary>
        public decimal FullWeight { get; set; }
        /// <summary>
        /// 已装总泡重
        /// </summary>
        public decimal FullBubbleWeight { get; set; }
        /// <summary>
        /// 客户编号
        /// </summary>
        public string CustomerCode { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }
        /// <summary>
        /// 箱码封装
        /// </summary>
        public BoxData BoxData { get; set; }
    }

    /// <summary>
    /// The scanned box. Weight is summed from its item details.
    /// </summary>
    [Serializable]
    public class BoxData
    {
        /// <summary>
        /// 箱码Id(PackingRequireBoxDetail.Id)
        /// </summary>
        public double Id { get; set; }
        /// <summary>
        /// 箱码
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// 重量
        /// </summary>
        public decimal Weight { get; set; }

        /// <summary>
        /// Box bubble weight. ScanBoxNo sends 0 when the box has none.
        /// </summary>
        public decimal BubbleWeight { get; set; }
    }
}
