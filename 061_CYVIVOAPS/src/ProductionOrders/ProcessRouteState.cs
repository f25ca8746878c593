using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProductionOrders
{
    /// <summary>
    /// 工艺路线状态
    /// </summary>
    public enum ProcessRouteState
    {
        /// <summary>
        /// 存在
        /// </summary>
        [Label("是")]
        IsExist,
        /// <summary>
        /// 不存在
        /// </summary>
        [Label("否")]
        NoExist
    }
}
