namespace CYVIVO.Rbac.Users
{
    /// <summary>
    /// 客户端界面类型
    /// </summary>
    public enum ViewType
    {
        /// <summary>
        /// 桌面客户端
        /// </summary>
        Wpf = 0,

        /// <summary>
        /// Web
        /// </summary>
        Web = 1
    }
}
