using CYVIVO.ObjectModel;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 分析用库存的数量来源（AnalysOnhandData.QtyFrom 的值）
    /// </summary>
    public enum QtyFromType
    {
        /// <summary>
        /// 库存
        /// </summary>
        [Label("库存")]
        Onhand = 0,

        /// <summary>
        /// 调拨
        /// </summary>
        [Label("调拨")]
        Allocate = 1,

        /// <summary>
        /// 采购在途
        /// </summary>
        [Label("采购在途")]
        SupplierOutOnhand = 2,

        /// <summary>
        /// 在制
        /// </summary>
        [Label("在制")]
        Wip = 3,
        /// <summary>
        /// 其他（如调拨在途）
        /// </summary>
        [Label("其他")]
        Other = 4,
    }
}
