/*
 * Lists purchase-order states with values 0 through 16. Many members are aliases that share a
 * value, so parsing any alias gives the same state and comparisons treat the aliases as equal.
 * Only some members carry a Label.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.PO.PurchaseOrders
{
    /// <summary>
    /// 采购订单状态。调用方对同一状态的不同写法取相同的值。
    /// </summary>
    public enum State
    {
        [Label("保存")]
        Saved = 0, Created = Saved,
        [Label("已审核")]
        Audited = 1,
        Effective = Audited,
        [Label("收货中")]
        Receiving = 2,
        收货中 = Receiving, ConfirmedReceiving = Receiving,
        [Label("部分收货")]
        PartialReceived = 3,
        PartialReceive = PartialReceived, PARTIALRECEIVED = PartialReceived, PartArrivalGoods = PartialReceived, PartReceipted = PartialReceived,
        [Label("已收货")]
        Received = 4,
        Receive = Received, COMPLETED = Received,
        [Label("已发货未收货")]
        DeliverNotReceiv = 5,
        [Label("未发货")]
        NotAsn = 6,
        [Label("已结算")]
        Settled = 7,
        Account = Settled,
        [Label("关闭")]
        Close = 8,
        Closed = Close, CLOSED = Close,
        [Label("取消")]
        Canceled = 9,
        Cancel = Canceled, Voided = Canceled,
        [Label("作业中")]
        作业中 = 10,
        [Label("回告中")]
        回告中 = 11,
        [Label("已回告")]
        已回告 = 12,
        [Label("部分移入")]
        PartMoveIn = 13,
        [Label("移入完成")]
        MoveInComplete = 14,
        [Label("执行中逾期")]
        InExecutionOverdue = 15,
        /// <summary>
        /// Aliases can appear after later members: InExecution equals Audited (1) and Editing
        /// equals Saved (0), not 15 or 16.
        /// </summary>
        InExecution = Audited, Editing = Saved,
        [Label("终止")]
        Stopping = 16,
    }
}
