using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.APPMenus
{
    /// <summary>
    /// APP平台类型（名称大写后发给移动端）。
    /// </summary>
    public enum AppPlatFormEnum
    {
        /// <summary>
        /// 安卓。
        /// </summary>
        [Label("安卓")] android = 0,
    }
}
