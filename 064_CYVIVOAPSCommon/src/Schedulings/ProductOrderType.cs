using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// 生产订单类型
    /// </summary>
    public enum ProductOrderType
    {
        /// <summary>
        /// 瓶颈工单
        /// </summary>
        [Label("瓶颈工单")]
        BOTTLENECK = 0,

        /// <summary>
        /// 前工序工单
        /// </summary>
        [Label("前工序工单")]
        PRECEDINGPROCESS = 10,

        /// <summary>
        /// 后工序工单
        /// </summary>
        [Label("后工序工单")]
        POSTPROCESS = 20,

        WorkOrder = BOTTLENECK,
        FirstLevelOrder = 21,
    }
}
