using System;

namespace CYVIVO.Packages.ItemLabels
{
    /// <summary>
    /// 包装标签数据（拣货、补货、发货等提交时的标签）
    /// </summary>
    [Serializable]
    public class PackageLabelData
    {
        /// <summary>
        /// 标签Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 标签号
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 包装规则Id
        /// </summary>
        public double ItemPackageRuleId { get; set; }

        /// <summary>
        /// 包装单位名称
        /// </summary>
        public string PackageUnitName { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
    }
}
