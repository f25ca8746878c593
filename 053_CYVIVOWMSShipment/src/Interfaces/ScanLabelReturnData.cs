namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// Result of scanning a label. IsPackage shows whether the code was a package label. When it
    /// is, PackageNo and the nullable package rule and packing type ids describe the package. For
    /// single labels these ids may be null. Qty is the quantity the label carries.
    /// </summary>
    public class ScanLabelReturnData
    {
        /// <summary>
        /// 条码号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 包装规则Id
        /// </summary>
        public double? ItemPackageRuleId { get; set; }

        /// <summary>
        /// 包装方式Id
        /// </summary>
        public double? PackingTypeId { get; set; }

        /// <summary>
        /// 包装条码号
        /// </summary>
        public string PackageNo { get; set; }

        /// <summary>
        /// 是否包装条码
        /// </summary>
        public bool IsPackage { get; set; }

    }
}
