using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Dispatchs
{
    /// <summary>
    /// 报工方式（产品族、任务单配置；未设置时不能生成任务单）
    /// </summary>
    [Label("报工方式")]
    public enum ReportMode
    {
        /// <summary>
        /// 未设置
        /// </summary>
        [Label("未设置")]
        UnSet = 0,

        /// <summary>
        /// 自动
        /// </summary>
        [Label("自动")]
        Auto = 1,

        /// <summary>
        /// 手动
        /// </summary>
        [Label("手动")]
        Manual = 2,

        /// <summary>
        /// 同 UnSet
        /// </summary>
        None = UnSet,
    }
}
