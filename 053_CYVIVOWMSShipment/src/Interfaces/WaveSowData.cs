namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// Sorting line for one shipping order detail on a pallet being built. Qty is the required
    /// amount and SowQty is the amount already sorted. ToLocCode and ToLpn show where the pallet is
    /// built. GridNum is the number of item kinds on that pallet.
    /// </summary>
    public class WaveSowData
    {
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo { get; set; }

        /// <summary>
        /// 出货单明细Id
        /// </summary>
        public double SoDetailId { get; set; }

        /// <summary>
        /// 出货单Id
        /// </summary>
        public double ShippingOrderId { get; set; }

        /// <summary>
        /// 组托号
        /// </summary>
        public string ShippingOrderNo { get; set; }

        /// <summary>
        /// 组托种数
        /// </summary>
        public int GridNum { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 型号规格
        /// </summary>
        public string ItemSpecificationModel { get; set; }

        /// <summary>
        /// 计量单位名称
        /// </summary>
        public string ItemUnitName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 分拣数量
        /// </summary>
        public decimal SowQty { get; set; }

        /// <summary>
        /// 组托库位
        /// </summary>
        public string ToLocCode { get; set; }

        /// <summary>
        /// 组托Lpn
        /// </summary>
        public string ToLpn { get; set; }
    }
}
