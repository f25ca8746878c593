using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.Menus
{
    /// <summary>
    /// 菜单样式
    /// </summary>
    public enum MenusStatus
    {
        /// <summary>
        /// 默认
        /// </summary>
        [Label("默认")] Default = 0,
    }
}
