using CYVIVO.ObjectModel;

namespace CYVIVO.Warehouses.Enums
{
    /// <summary>
    /// 齐套情况（按严重程度从轻到重）。别名与正名取同一个值。
    /// </summary>
    public enum KittingType
    {
        /// <summary>
        /// 齐套
        /// </summary>
        [Label("齐套")]
        Sufficient = 0,
        // 050 的发货通知计划按数量来源给齐套情况，与 053 的齐套分析同：0 库存、2 采购在途、3 在制
        Qualified = Sufficient,

        /// <summary>
        /// 库存加调拨齐套
        /// </summary>
        [Label("调拨齐套")]
        StockAndAllot = 1,

        /// <summary>
        /// 待生产齐套
        /// </summary>
        [Label("待生产")]
        WaitMakes = 2,
        Neat = WaitMakes,

        /// <summary>
        /// 紧张
        /// </summary>
        [Label("紧张")]
        Tight = 3,
        Kitting = Tight,

        /// <summary>
        /// 不齐套（缺料）
        /// </summary>
        [Label("不齐套")]
        Fail = 4,
        Short = 4,
    }
}
