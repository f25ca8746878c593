namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 出货单OQC检验
    /// </summary>
    public class OqcInspectionData
    {
        /// <summary>
        /// 出货单OQC检验Id
        /// </summary>
        public double ShippingOqcInspectionId { get; set; }

        /// <summary>
        /// 出货单编号
        /// </summary>
        public string ShippingOrderNo { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 出货数量
        /// </summary>
        public decimal ShippingQty { get; set; }

        /// <summary>
        /// 检验人
        /// </summary>
        public string OqcInspectName { get; set; }

        /// <summary>
        /// 检验日期
        /// </summary>
        public string OqcInspectDate { get; set; }
    }
}
