using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 工艺路线状态
    /// </summary>
    public enum TechRouteState
    {
        /// <summary>
        /// 停用
        /// </summary>
        [Label("停用")]
        Disable = 0,
        /// <summary>
        /// 已启用
        /// </summary>
        [Label("已启用")]
        Enable = 1,
    }
}
