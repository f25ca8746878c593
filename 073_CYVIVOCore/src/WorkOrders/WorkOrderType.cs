using CYVIVO.ObjectModel;

namespace CYVIVO.Core.WorkOrders
{
    /// <summary>
    /// 工单类型
    /// </summary>
    public enum WorkOrderType
    {
        /// <summary>
        /// 常规工单
        /// </summary>
        [Label("常规工单")]
        RegularWorkOrder = 0,
        [Label("常规工单")]
        Default = RegularWorkOrder,
        [Label("常规工单")]
        ProductionOrder = RegularWorkOrder,
        [Label("常规工单")]
        生产订单 = RegularWorkOrder,

        /// <summary>
        /// 样品工单
        /// </summary>
        [Label("样品工单")]
        Sample = 10,

        /// <summary>
        /// 返工工单
        /// </summary>
        [Label("返工工单")]
        Repair = 20,
        [Label("返工工单")]
        Repairing = Repair,

        /// <summary>
        /// RMA维修工单
        /// </summary>
        [Label("RMA维修工单")]
        RmaWork = 30,

        /// <summary>
        /// 直通工单
        /// </summary>
        [Label("直通工单")]
        Directly = 40,

        /// <summary>
        /// 两单合一
        /// </summary>
        [Label("两单合一")]
        TwoRecords = 50,
    }
}
