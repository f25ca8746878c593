using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.APPMenus
{
    /// <summary>
    /// APP类型（名称大写后发给移动端）。
    /// </summary>
    public enum APPTypeEnum
    {
        /// <summary>
        /// 混合应用。
        /// </summary>
        [Label("混合应用")] HYBRID = 0,
    }
}
