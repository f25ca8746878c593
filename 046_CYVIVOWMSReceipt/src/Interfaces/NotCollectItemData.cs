namespace CYVIVO.WMS.Receipt.Interfaces
{
    /// <summary>
    /// 获取采集差异物料信息
    /// </summary>
    public class NotCollectItemData
    {
        /// <summary>
        /// 送货通知单明细编号
        /// </summary>
        public double AsnDetailId { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 包装
        /// </summary>
        public string Package { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 应收数量
        /// </summary>
        public decimal ExpectQty { get; set; }

        /// <summary>
        /// 计划上架库位Id
        /// </summary>
        public double RecStorageLocationId { get; set; }

        /// <summary>
        /// 计划上架库位编码
        /// </summary>
        public string RecStorageLocationCode { get; set; }

        /// <summary>
        /// 计划上架LPN
        /// </summary>
        public string RecLpn { get => recLpn.IsNullOrEmpty() ? "*" : recLpn; set => recLpn = value; }
        /// <summary>
        /// Backing field for RecLpn. It may hold null or an empty string, but the getter never
        /// returns either: it substitutes "*" instead, so callers reading RecLpn always get a
        /// non-empty value. A caller that needs to tell "no planned LPN" apart from a real one has
        /// to compare against "*", because the raw stored value is not exposed.
        /// </summary>
        private string recLpn;

        /// <summary>
        /// 可否序列号管理
        /// </summary>
        public bool IsSerialNumber { get; set; }

        /// <summary>
        /// 规则数量
        /// </summary>
        public decimal SerialQty { get; set; }

        /// <summary>
        /// 可否批次管理
        /// </summary>
        public bool IsBatch { get; set; }

        /// <summary>
        /// 原始批次号
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 物料包装规则ID
        /// </summary>
        public double ItemPackageRuleId { get; set; }

        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ExtensionProperty { get; set; }

        /// <summary>
        /// 供应商Id
        /// </summary>
        public double? SupplierId { get; set; }

        /// <summary>
        /// 是否校验
        /// </summary>
        public bool IsCheckMpn { get; set; }
    }
}
