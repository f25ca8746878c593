namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    /// <summary>
    /// 整箱扫描的条码数据
    /// </summary>
    public class PackSnData
    {
        /// <summary>
        /// 条码Id
        /// </summary>
        public double LabelId { get; set; }

        /// <summary>
        /// 条码号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double? ItemId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 物料单位
        /// </summary>
        public string ItemUnitName { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 包装规则Id
        /// </summary>
        public double? ItemPackageRuleId { get; set; }

        /// <summary>
        /// 包装类型Id
        /// </summary>
        public double? PackingTypeId { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 库位
        /// </summary>
        public string LocationCode { get; set; }

        /// <summary>
        /// 库存状态
        /// </summary>
        public string OnhandState { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        public string StorerCode { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo { get; set; }

        /// <summary>
        /// 是否库位序列号
        /// </summary>
        public bool IsLocationSn { get; set; }
    }
}
