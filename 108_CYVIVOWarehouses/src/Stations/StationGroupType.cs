using CYVIVO.ObjectModel;

namespace CYVIVO.Warehouses.Stations
{
    /// <summary>
    /// 站点组类型。别名与正名取同一个值。
    /// </summary>
    public enum StationGroupType
    {
        /// <summary>
        /// 入库站台
        /// </summary>
        [Label("入库站台")]
        In = 0,
        InStation = 0, 入库 = 0, 入库站台 = 0,

        /// <summary>
        /// 出库站台
        /// </summary>
        [Label("出库站台")]
        Out = 1,
        OutStation = 1, Exit = 1, 出库 = 1, 出库站台 = 1,

        /// <summary>
        /// 拣选站台
        /// </summary>
        [Label("拣选站台")]
        PickingStation = 2,
        Picking = 2, 拣选站台 = 2,
    }
}
