using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// Charging task states are listed in order from 1 to 6, and Cancelled is set apart at 10; the
    /// stored numbers must stay fixed.
    /// </summary>
    public enum ChargeTaskStatus
    {
        /// <summary>
        /// 计划
        /// </summary>
        [Label("计划")]
        Planning = 1,

        /// <summary>
        /// 下达
        /// </summary>
        [Label("下达")]
        Issue = 2,

        /// <summary>
        /// 待出库
        /// </summary>
        [Label("待出库")]
        Outbound = 3,

        /// <summary>
        /// 执行中
        /// </summary>
        [Label("执行中")]
        Executing = 4,

        /// <summary>
        /// 待入库
        /// </summary>
        [Label("待入库")]
        Inbound = 5,

        /// <summary>
        /// 完成
        /// </summary>
        [Label("完成")]
        Completed = 6,

        /// <summary>
        /// 取消
        /// </summary>
        [Label("取消")]
        Cancelled = 10

    }
    /// <summary>
    /// Charging item states run from 1 to 4 in the order an item moves out, is charged and comes
    /// back in.
    /// </summary>
    public enum ChargeItemStatus
    {
        /// <summary>
        /// 待出库
        /// </summary>
        [Label("待出库")]
        AwaitingOutbound = 1,

        /// <summary>
        /// 待充电
        /// </summary>
        [Label("待充电")]
        AwaitingCharge = 2,

        /// <summary>
        /// 待入库
        /// </summary>
        [Label("待入库")]
        AwaitingInbound = 3,

        /// <summary>
        /// 已入库
        /// </summary>
        [Label("已入库")]
        InboundCompleted = 4
    }
}
