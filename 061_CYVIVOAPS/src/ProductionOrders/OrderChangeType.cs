using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProductionOrders
{
    /// <summary>
    /// 订单变更类型
    /// </summary>
    public enum OrderChangeType
    {
        /// <summary>
        /// 未处理
        /// </summary>
        [Label("")]
        Original = 0,
        /// <summary>
        /// 已拆分
        /// </summary>
        [Label("已拆分")]
        Split = 10,
        /// <summary>
        /// 已合并
        /// </summary>
        [Label("已合并")]
        Merge = 20,
        None = Original,
        Splited = Split,
        [Label("总齐套")]
        总齐套 = 30,

    }
}
