namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 手工拣货的已拣分配行数据
    /// </summary>
    public class MunualPickAssignData
    {
        /// <summary>
        /// 订单分配行Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 出库单Id
        /// </summary>
        public double ShippingOrderId { get; set; }

        /// <summary>
        /// 出库单明细Id
        /// </summary>
        public double ShippingOrderDetailId { get; set; }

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
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel { get; set; }

        /// <summary>
        /// 物控员
        /// </summary>
        public string ItemManagerName { get; set; }

        /// <summary>
        /// 物料单位
        /// </summary>
        public string ItemUnitName { get; set; }

        /// <summary>
        /// 拣货数量
        /// </summary>
        public decimal? PickingQty { get; set; }

        /// <summary>
        /// 序列号数量
        /// </summary>
        public int RidCount { get; set; }
    }
}
