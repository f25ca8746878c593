using System;

namespace CYVIVO
{
    public static partial class AppRuntime
    {
        /// <summary>
        /// 应用程序的目录
        /// </summary>
        public static AppProvider Provider { get; } = new AppProvider();
    }

    /// <summary>
    /// 应用程序的目录：程序所在目录与程序集所在目录（同一目录）
    /// </summary>
    public class AppProvider
    {
        /// <summary>程序所在目录</summary>
        public string RootDirectory => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>程序集（及其 XML 注释文件）所在目录</summary>
        public string DllRootDirectory => AppDomain.CurrentDomain.BaseDirectory;
    }
}

namespace CYVIVO
{
    public static partial class AppRuntime
    {
        /// <summary>
        /// 是否启用调试功能（设置 IsDebuggingEnabled；为真时桌面客户端的视图带界面定制命令）
        /// </summary>
        public static bool IsDebuggingEnabled => Config.Get("IsDebuggingEnabled", false);
    }
}
