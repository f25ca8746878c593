using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单操作日志类型
    /// </summary>
    public enum WorkOrderLogType
    {
        /// <summary>
        /// 发放
        /// </summary>
        [Label("发放")]
        Release = 0,

        /// <summary>
        /// 取消发放
        /// </summary>
        [Label("取消发放")]
        CancelRelease = 1,

        /// <summary>
        /// 打开
        /// </summary>
        [Label("打开")]
        Open = 2,

        /// <summary>
        /// 生产
        /// </summary>
        [Label("生产")]
        Producing = 3,

        /// <summary>
        /// 暂停
        /// </summary>
        [Label("暂停")]
        Pause = 4,

        /// <summary>
        /// 恢复
        /// </summary>
        [Label("恢复")]
        Resume = 5,

        /// <summary>
        /// 恢复草丝工单
        /// </summary>
        [Label("恢复草丝工单")]
        ResumeSilkWorkOrder = 6,

        /// <summary>
        /// 完工
        /// </summary>
        [Label("完工")]
        Finish = 7,

        /// <summary>
        /// 关闭
        /// </summary>
        [Label("关闭")]
        Close = 8,

        /// <summary>
        /// 强制关闭
        /// </summary>
        [Label("强制关闭")]
        ForceClose = 9,

        /// <summary>
        /// 拆分
        /// </summary>
        [Label("拆分")]
        Split = 10,

        /// <summary>
        /// 修改工艺路线
        /// </summary>
        [Label("修改工艺路线")]
        UpdateRouting = 11,
    }
}
