using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 排产单据状态
    /// </summary>
    public enum BillState
    {
        /// <summary>
        /// 正常
        /// </summary>
        [Label("正常")]
        Normal = 0,

        /// <summary>
        /// 未下达
        /// </summary>
        [Label("未下达")]
        NotReleased = 1,

        [Label("未下达")]
        UnRelease = NotReleased,

        /// <summary>
        /// 已下达
        /// </summary>
        [Label("已下达")]
        Released = 2,

        /// <summary>
        /// 上线生产
        /// </summary>
        [Label("上线生产")]
        OnlineProduction = 3,

        /// <summary>
        /// 已完成
        /// </summary>
        [Label("已完成")]
        Completed = 4,

        /// <summary>
        /// 已发货
        /// </summary>
        [Label("已发货")]
        Shipped = 5,

        /// <summary>
        /// 已付定金
        /// </summary>
        [Label("已付定金")]
        DepositPaid = 6,

        /// <summary>
        /// 订单取消
        /// </summary>
        [Label("订单取消")]
        OrderCancel = 7,

        /// <summary>
        /// 已取消
        /// </summary>
        [Label("已取消")]
        Cancelled = 8,
    }
}
