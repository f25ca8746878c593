using CYVIVO.ObjectModel;

namespace CYVIVO.ReportServerCore.Services
{
    /// <summary>
    /// 服务器级别
    /// </summary>
    public enum ServerSourceLevels
    {
        /// <summary>
        /// 系统
        /// </summary>
        [Label("系统")]
        System,
        /// <summary>
        /// 用户
        /// </summary>
        [Label("用户")]
        User,
        /// <summary>
        /// 本地应用
        /// </summary>
        [Label("本地应用")]
        Local,
    }
}
