using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 创建方式
    /// </summary>
    [Label("创建方式")]
    public enum CreateMode
    {
        /// <summary>
        /// 手工
        /// </summary>
        [Label("手工")]
        Manual,
        /// <summary>
        /// 自动
        /// </summary>
        [Label("自动")]
        Auto
    }
}
