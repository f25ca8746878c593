using System.Collections.Generic;

namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// Locations and packing rule headers and details for one lookup. All three lists start empty,
    /// never null, unless a caller sets them to null.
    /// </summary>
    public class LabelLocItemData
    {
        /// <summary>
        /// 货位信息
        /// </summary>
        public List<LocData> LocDataList { get; set; } = new List<LocData>();
        /// <summary>
        /// 包装规则头
        /// </summary>
        public List<ItemPackageRuleData> ItemPackageRuleDataList { get; set; } = new List<ItemPackageRuleData>();
        /// <summary>
        /// 包装规则明细
        /// </summary>
        public List<ItemPackageRuleDtlData> ItemPackageRuleDtlDataList { get; set; } = new List<ItemPackageRuleDtlData>();
    }

    /// <summary>
    /// Packing rule header; IsDefault marks the default rule.
    /// </summary>
    public class ItemPackageRuleData
    {
        /// <summary>
        /// Id
        /// </summary>
        public double ItemPackageRuleId { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string PackageRuleCode { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string PackageRuleName { get; set; }
        /// <summary>
        /// 是否默认
        /// </summary>
        public bool IsDefault { get; set; }
    }

    /// <summary>
    /// Packing rule detail, linked to its header through ItemPackageRuleId.
    /// </summary>
    public class ItemPackageRuleDtlData
    {
        /// <summary>
        /// Id
        /// </summary>
        public double ItemPackageRuleId { get; set; }
        /// <summary>
        /// 明细Id
        /// </summary>
        public double ItemPackageRuleDtlId { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string PackageUnitName { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 强制顺序号
        /// </summary>
        public bool IsSequence { get; set; }
        /// <summary>
        /// 是否主计量单元
        /// </summary>
        public bool IsMasterUnit { get; set; }
    }

}
