using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.Security
{
    /// <summary>
    /// 登录日志的操作
    /// </summary>
    public enum LoginOperation
    {
        /// <summary>
        /// 登录
        /// </summary>
        [Label("登录")] Login = 0,

        /// <summary>
        /// 注销
        /// </summary>
        [Label("注销")] Logout = 1,
    }
}
