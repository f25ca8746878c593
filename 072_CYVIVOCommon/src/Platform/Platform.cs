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
        WPF = Wpf
    }
}
