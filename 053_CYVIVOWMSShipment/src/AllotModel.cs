/*
 * Allot mode values. The aliases on the last two lines all share AutoShift's value 1, so they
 * compare equal to AutoShift and to each other. Only Normal, AutoShift and NoAllot carry labels.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 调拨模式：调拨出库单发运后，接收仓是否自动生成入库（暂存区收货）。
    /// 各处叫法不一，别名与主值取同一个数值。
    /// </summary>
    public enum AllotModel
    {
        /// <summary>
        /// 普通调拨：只出库，接收仓另行收货。
        /// </summary>
        [Label("普通调拨")]
        Normal = 0,

        /// <summary>
        /// 自动调拨：发运后按接收仓自动收入暂存区。
        /// </summary>
        [Label("自动调拨")]
        AutoShift = 1,
        [Label("不配货")]
        NoAllot = 2,
        AllotLot = AutoShift, Distributed = AutoShift, NormalAllot = AutoShift, PreShip = AutoShift,
        Purchase = AutoShift, TargetAssign = AutoShift, Transfer_order = AutoShift,
    }
}
