using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Platform
{
    /// <summary>
    ///   菜单、模块所属的客户端平台。
    /// </summary>
    public enum Platform
    {
        /// <summary>
        ///   Web 端。
        /// </summary>
        [Label("Web")] Web = 0,
        /// <summary>
        ///   桌面客户端。
        /// </summary>
        [Label("Wpf")] Wpf = 1,
        /// <summary>
        ///   同 Wpf。
        /// </summary>
        WPF = Wpf,
        /// <summary>
        ///   同 Wpf（桌面客户端的收藏、菜单图标以此名称称呼它）。
        /// </summary>
        Windows = Wpf
    }
}
