using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.Users
{
    /// <summary>
    /// 时间单位
    /// </summary>
    public enum TimeFormat
    {
        /// <summary>
        /// 分钟
        /// </summary>
        [Label("分钟")] Minute = 0,

        /// <summary>
        /// 小时
        /// </summary>
        [Label("小时")] Hour = 1,

        /// <summary>
        /// 天
        /// </summary>
        [Label("天")] Day = 2,
    }
}
