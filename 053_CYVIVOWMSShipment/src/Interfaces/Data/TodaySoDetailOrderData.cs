namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    /// <summary>
    /// Each property name is a JSON key used by the handheld and web clients, so renaming one
    /// changes the wire format. LineNo is text, so sorting by it puts "10" before "9". ExpectQty,
    /// AssignQty, PickQty and ShippingQty are decimal, and nothing here keeps them in any order
    /// relative to each other.
    /// </summary>
    public class TodaySoDetailOrderData
    {
        /// <summary>
        /// 序号
        /// </summary>
        public string LineNo { get; set; }
        /// <summary>
        /// 出库单
        /// </summary>
        public string ShippingOrderNo { get; set; }
        /// <summary>
        /// 紧急程度
        /// </summary>
        public string PriorityType { get; set; }
        /// <summary>
        /// 客户(受销人)
        /// </summary>
        public string CustomCode { get; set; }
        /// <summary>
        /// 客户名称(受销人)
        /// </summary>
        public string CustomName { get; set; }
        /// <summary>
        /// 料号
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 料品名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName { get; set; }
        /// <summary>
        /// 源单号
        /// </summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal ExpectQty { get; set; }
        /// <summary>
        /// 单据类型
        /// </summary>
        public string OrderType { get; set; }
        /// <summary>
        /// 交易类型
        /// </summary>
        public string TransCode { get; set; }
        /// <summary>
        /// 分配数量
        /// </summary>
        public decimal AssignQty { get; set; }
        /// <summary>
        /// 拣货数量
        /// </summary>
        public decimal PickQty { get; set; }
        /// <summary>
        /// 出车间数量
        /// </summary>
        public decimal ShippingQty { get; set; }
        /// <summary>
        /// 操作员
        /// </summary>
        public string WhOperator { get; set; }


    }
}
