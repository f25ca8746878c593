using System;

namespace CYVIVO.WMS.Interfaces.Datas
{
    /// <summary>
    /// One level of a packing rule: the packaging unit, its quantities and a level index.
    /// </summary>
    public class ItemPkgRuleDtlData
    {
        /// <summary>
        /// 装箱规则明细Id
        /// </summary>
        public double ItemPkgRuleDetailId { get; set; }

        /// <summary>
        /// 包装器具Id
        /// </summary>
        public double PackageUnitId { get; set; }
        
        /// <summary>
        /// 包装器具编码
        /// </summary>
        public string PackageUnitCode { get; set; }
        
        /// <summary>
        /// 包装器具名称
        /// </summary>
        public string PackageUnitName { get; set; }

        /// <summary>
        /// 包装器具类型
        /// </summary>
        public string PackageUnitType { get; set; }

        /// <summary>
        /// 包装数量
        /// </summary>
        public decimal PackageQty { get; set; }

        /// <summary>
        /// 单位数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 层级编号
        /// </summary>
        public double Index { get; set; }
    }
}
