using System;

namespace CYVIVO.Packages.Packages.Datas
{
    /// <summary>
    /// 包装规则明细数据：Index 为层级序号（从 1 起，由内到外，与数量同序）
    /// </summary>
    [Serializable]
    public class ItemPackageRuleDtlData
    {
        /// <summary>
        /// 明细Id（为 0 表示没有对应的层级）
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 包装规则Id
        /// </summary>
        public double ItemPackageRuleId { get; set; }

        /// <summary>
        /// 包装单位Id
        /// </summary>
        public double PackageUnitId { get; set; }

        /// <summary>
        /// 该级包装所含主单位数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 层级序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 编码规则Id
        /// </summary>
        public double? NumberRuleId { get; set; }
    }
}
