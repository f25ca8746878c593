namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 出货单OQC检验
    /// </summary>
    public class SoOqcInspectionData
    {
        /// <summary>
        /// 出货单明细Id
        /// </summary>
        public double SoDetailId { get; set; }

        /// <summary>
        /// 出货单编号
        /// </summary>
        public string ShippingOrderNo { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// 出货单类型
        /// </summary>
        public string OrderType { get; set; }

        /// <summary>
        /// 物料批属性
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 出货数量
        /// </summary>
        public decimal ShippingQty { get; set; }

        /// <summary>
        /// 检验数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 检验库位
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// 拣货人
        /// </summary>
        public string PickingName { get; set; }

        /// <summary>
        /// 拣货日期
        /// </summary>
        public string PickingDate { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo { get; set; }

    }
}
