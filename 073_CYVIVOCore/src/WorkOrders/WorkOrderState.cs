/*
 * Lists work order states as numeric values spaced in tens. Each state also has several alias
 * names that share its value, so names used by different modules parse to the same stored number.
 * Because several names share one value, turning a stored value back into a name can return any of
 * its aliases, so code should compare values, not name strings.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.WorkOrders
{
    /// <summary>
    /// 工单状态
    /// 各模块沿用各自的叫法，同一状态的别名取同一个值（如 Created/新建 即 New）。
    /// </summary>
    public enum WorkOrderState
    {
        /// <summary>
        /// 新建
        /// </summary>
        [Label("新建")]
        New = 0,
        /// <summary>
        /// Every alias here equals New (0), so parsing "Planned" or "PROD_CREATED" stores 0, just
        /// as New does.
        /// </summary>
        [Label("新建")]
        Planned = New,
        [Label("新建")]
        WAIT_RELEASE = New,
        [Label("新建")]
        Created = New,
        [Label("新建")]
        Initial = New,
        [Label("新建")]
        新建 = New,
        [Label("新建")]
        PROD_CREATED = New,

        /// <summary>
        /// 已下达
        /// </summary>
        [Label("已下达")]
        Release = 5,
        /// <summary>
        /// Alias of Release, so it is stored as 5.
        /// </summary>
        NotStarted = Release,
        [Label("已下达")]
        ToProduce = Release,
        [Label("已下达")]
        NOSTART = Release,
        [Label("已下达")]
        Released = Release,
        [Label("已下达")]
        RELEASE = Release,
        [Label("已下达")]
        已下达 = Release,
        [Label("已下达")]
        PROD_RELEASED = Release,

        /// <summary>
        /// 生产中
        /// </summary>
        [Label("生产中")]
        Produce = 10,
        /// <summary>
        /// Alias of Produce, so it is stored as 10 like the other in-production names.
        /// </summary>
        Wip = Produce,
        [Label("生产中")]
        Producing = Produce,
        [Label("生产中")]
        InProgress = Produce,
        [Label("生产中")]
        Executed = Produce,
        [Label("生产中")]
        执行 = Produce,
        [Label("生产中")]
        Producting = Produce,
        [Label("生产中")]
        Start = Produce,

        /// <summary>
        /// 完工
        /// </summary>
        [Label("完工")]
        Finish = 20,
        /// <summary>
        /// Finish, Finished, Complete and Completed all store 20.
        /// </summary>
        [Label("完工")]
        Finished = Finish,
        [Label("完工")]
        Complete = Finish,
        [Label("完工")]
        Completed = Finish,

        /// <summary>
        /// 关闭
        /// </summary>
        [Label("关闭")]
        Close = 30,
        /// <summary>
        /// Every name in this group stores 30.
        /// </summary>
        [Label("关闭")]
        Closeed = Close,
        [Label("关闭")]
        WorkOrderClosed = Close,
        [Label("关闭")]
        Closed = Close,
        [Label("关闭")]
        结单 = Close,

        /// <summary>
        /// 暂停（已删除）
        /// </summary>
        [Label("暂停")]
        Deleted = 40,

        /// <summary>
        /// 不生产
        /// </summary>
        [Label("不生产")]
        NoProduce = 50,

        /// <summary>
        /// 取消
        /// </summary>
        [Label("取消")]
        Canceled = 60,
        /// <summary>
        /// CANCEL and Cancel differ only in case but both store 60, the same as Canceled.
        /// </summary>
        [Label("取消")]
        CANCEL = Canceled,
        [Label("取消")]
        Cancel = Canceled,

        /// <summary>
        /// 终止
        /// </summary>
        [Label("终止")]
        Terminated = 70,
        /// <summary>
        /// Abort shares 70 with Terminated.
        /// </summary>
        [Label("终止")]
        Abort = Terminated,

        /// <summary>
        /// 冻结
        /// </summary>
        [Label("冻结")]
        Frozen = 80,

        /// <summary>
        /// 停用（停用前的状态记在 OldState）
        /// </summary>
        [Label("停用")]
        Disable = 90,

        /// <summary>
        /// 不匹配（ERP 工单与 MES 不一致）
        /// </summary>
        [Label("不匹配")]
        NOT_MATCH = 100,
        // 调用方使用的值
        Processed = Finish,
        /// <summary>
        /// Processed and Started are aliases of Finish (20) and Produce (10), so callers using
        /// these names read and write the same values as the main names.
        /// </summary>
        Started = Produce,
    }
}
