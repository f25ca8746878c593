namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// 扫描标签数据（人工拣货扫描得到的标签、物料、批次及库位）
    /// </summary>
    public class ScanLabelData
    {
        /// <summary>标签Id</summary>
        public double Id { get; set; }
        /// <summary>标签号</summary>
        public string No { get; set; }
        /// <summary>扫描的条码</summary>
        public string ScanNo { get; set; }
        /// <summary>物料Id</summary>
        public double? ItemId { get; set; }
        /// <summary>物料编码</summary>
        public string ItemCode { get; set; }
        /// <summary>物料名称</summary>
        public string ItemName { get; set; }
        /// <summary>物料规格型号</summary>
        public string ItemSpecificationModel { get; set; }
        /// <summary>物料单位</summary>
        public string ItemUnitName { get; set; }
        /// <summary>物料管理员</summary>
        public string ItemManager { get; set; }
        /// <summary>批次</summary>
        public string Lot { get; set; }
        /// <summary>物料扩展属性</summary>
        public string ItemExtProp { get; set; }
        /// <summary>物料扩展属性名称</summary>
        public string ItemExtPropName { get; set; }
        /// <summary>数量</summary>
        public decimal Qty { get; set; }
        /// <summary>包装规则Id</summary>
        public double ItemPackageRuleId { get; set; }
        /// <summary>包装单位Id</summary>
        public double PackingTypeId { get; set; }
        /// <summary>批次属性08</summary>
        public string LotAtt08 { get; set; }
        /// <summary>销售订单号</summary>
        public string SaleOrderNo { get; set; }
        /// <summary>库位Id</summary>
        public double? LocId { get; set; }
        /// <summary>库位编码</summary>
        public string LocCode { get; set; }
        /// <summary>LPN</summary>
        public string Lpn { get; set; }
        /// <summary>货主编码</summary>
        public string StorerCode { get; set; }
        /// <summary>项目号</summary>
        public string ProjectNo { get; set; }
        /// <summary>任务号</summary>
        public string TaskNo { get; set; }
        /// <summary>库存状态（显示文本）</summary>
        public string OnhandState { get; set; }
    }
}
