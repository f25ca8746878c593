namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 发货的订单分配行数据
    /// </summary>
    public class DeliverySoAssignData
    {
        /// <summary>
        /// 订单分配行Id
        /// </summary>
        public double SoAssignId { get; set; }

        /// <summary>
        /// 分配Id
        /// </summary>
        public string AssignId { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 物料单位
        /// </summary>
        public string ItemUnitName { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 拣货数量
        /// </summary>
        public decimal PickingQty { get; set; }

        /// <summary>
        /// 发货数量
        /// </summary>
        public decimal ShippingQty { get; set; }

        /// <summary>
        /// 整托数量
        /// </summary>
        public decimal PalletQty { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 目标库位
        /// </summary>
        public string TargetLoc { get; set; }
    }
}
