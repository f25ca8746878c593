/*
 * Lists the states, sources, trigger modes and preparation types used by stock orders, their lines
 * and their labels, each with its display label. StockState and ReceiveState also define alias
 * names that share existing values.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.LES.StockOrders
{
    /// <summary>
    /// 备料单（明细）状态
    /// </summary>
    public enum StockState
    {
        [Label("打开")]
        Opening = 0,
        [Label("待审核")]
        Creating = 10,
        [Label("已创建")]
        Created = 20,
        [Label("已提交")]
        Commited = 30,
        [Label("已审核")]
        Audited = 40,
        [Label("已下达")]
        Released = 50,
        /// <summary>
        /// The value 55 places FirstReleased between Released (50) and Running (60) in numeric
        /// order.
        /// </summary>
        [Label("首次下达")]
        FirstReleased = 55,
        [Label("执行中")]
        Running = 60,
        [Label("部分发货")]
        PartiallyShipped = 70,
        [Label("已发货")]
        AllShipped = 80,
        [Label("部分接收")]
        PartiallyReceived = 90,
        [Label("已接收")]
        AllReceived = 100,
        [Label("已关闭")]
        ItemClosed = 110,
        [Label("强制关闭")]
        ForceClosed = 120,
        [Label("部分取消")]
        PartlyCancel = 130,
        [Label("已取消")]
        Cancelled = 140,
        [Label("延期确认")]
        ProlongConfim = 150,
        // 同义的写法
        Shipped = AllShipped,
        /// <summary>
        /// Aliases carry the same numeric values, so Received == AllReceived is true, and
        /// converting such a value to a name may produce either spelling.
        /// </summary>
        Received = AllReceived,
        PartReceived = PartiallyReceived, PartReceive = PartiallyReceived,
        Completed = ItemClosed
    }

    /// <summary>
    /// 备料标签接收状态
    /// </summary>
    public enum ReceiveState
    {
        [Label("无")]
        None = 0,
        [Label("待接收")]
        Open = 10,
        /// <summary>
        /// Received, ManualReceived and PartReturn are the states GetStockOrderSnsForReturn treats
        /// as returnable.
        /// </summary>
        [Label("已接收")]
        Received = 20,
        [Label("手工接收")]
        ManualReceived = 30,
        [Label("部分退料")]
        PartReturn = 40,
        [Label("已退料")]
        Returned = 50,
        // 同义的写法
        Completed = Returned, Receiving = PartReturn,
        /// <summary>
        /// Receiving equals PartReturn (40) and Completed equals Returned (50), so a filter on
        /// PartReturn also matches values written as Receiving.
        /// </summary>
        Create = Open, Receive = Received
    }

    /// <summary>
    /// 备料单来源
    /// </summary>
    public enum BillSource
    {
        [Label("手工创建")]
        Manual = 0,
        [Label("自动生成")]
        Automatic = 1
    }

    /// <summary>
    /// 备料触发方式
    /// </summary>
    public enum TriggerMode
    {
        [Label("自动触发")]
        AutoModel = 0,
        [Label("手动触发")]
        ManualModel = 1
    }

    /// <summary>
    /// 备料方式
    /// </summary>
    public enum PrepareItemType
    {
        [Label("推式")]
        Push = 0,
        [Label("拉式")]
        Pull = 1
    }
}
