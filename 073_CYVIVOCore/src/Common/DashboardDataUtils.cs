namespace CYVIVO.Core.Common
{
    /// <summary>
    /// 看板数据工具
    /// </summary>
    public static class DashboardDataUtils
    {
        /// <summary>
        /// 当前是否是演示数据（设置项 Dashboard.IsDemo，未配置时为否）
        /// </summary>
        /// <returns>是否是演示数据</returns>
        public static bool IsDemoDashboard()
        {
            return AppConfiguration.GetConfig<bool>("Dashboard.IsDemo", false);
        }
    }
}
