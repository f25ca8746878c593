namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 条码序列号数据
    /// </summary>
    public class LabelSnData
    {
        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn { get; set; }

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
        /// 批次
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 是否序列号管控
        /// </summary>
        public bool IsSerial { get; set; }

        /// <summary>
        /// 物料单位
        /// </summary>
        public string ItemUnitName { get; set; }

        /// <summary>
        /// 分配Id
        /// </summary>
        public string AssignId { get; set; }

        /// <summary>
        /// 拣货库位
        /// </summary>
        public string PickLocCode { get; set; }
    }
}
