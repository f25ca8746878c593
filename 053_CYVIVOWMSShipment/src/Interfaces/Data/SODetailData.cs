namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    /// <summary>
    /// 分配播种资源：发运单明细及播种数量
    /// </summary>
    public class SODetailData
    {
        /// <summary>行号</summary>
        public string LineNo { get; set; }

        /// <summary>物料编码</summary>
        public string ItemCode { get; set; }

        /// <summary>物料名称</summary>
        public string ItemName { get; set; }

        /// <summary>规格型号</summary>
        public string ItemSpecificationModel { get; set; }

        /// <summary>单位</summary>
        public string Unit { get; set; }

        /// <summary>需求数量</summary>
        public decimal ExpectQty { get; set; }

        /// <summary>已播种数量</summary>
        public decimal SowedQty { get; set; }

        /// <summary>未播种数量</summary>
        public decimal UnsowedQty { get; set; }
    }
}
