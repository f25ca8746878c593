using System;

namespace CYVIVO.Packages.Packings.Strategys
{
    /// <summary>
    /// 包装策略方式：按内层或外层扫描
    /// </summary>
    public enum ScanStrategyMode
    {
        Inner = 0,
        Outer = 1,
    }

    /// <summary>
    /// 一次包装采集后的包装策略事件：采集条码、外层包装关系及其是否满箱
    /// </summary>
    [Serializable]
    public class NewPackingStrategyEvent
    {
        /// <summary>
        /// 分组
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// 策略方式
        /// </summary>
        public ScanStrategyMode StrategyType { get; set; }

        /// <summary>
        /// 采集的条码
        /// </summary>
        public string CollectBarcode { get; set; }

        /// <summary>
        /// 物料数已满
        /// </summary>
        public bool IsPackageItemFull { get; set; }

        /// <summary>
        /// 内层包装数已满
        /// </summary>
        public bool IsPackageQtyFull { get; set; }

        /// <summary>
        /// 最外层包装规则已满
        /// </summary>
        public bool IsPackageRuleFull { get; set; }

        /// <summary>
        /// 外层包装关系
        /// </summary>
        public PackingRelation OuterPackingRelation { get; set; }
    }
}
