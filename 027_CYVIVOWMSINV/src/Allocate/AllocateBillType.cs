using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 调拨单主类型（数据权限需求，用于程序判定）
    /// </summary>
    public enum AllocateBillType
    {
        /// <summary>
        /// 库存转移
        /// </summary>
        [Label("库存转移")]
        OnhandMove = 1,
        /// <summary>
        /// 成品上架
        /// </summary>
        [Label("成品上架")]
        FinishedGoodsShelves = 2,
        /// <summary>
        /// 成品入库
        /// </summary>
        [Label("成品入库")]
        FinishedProductIn = 3,
    }
}
