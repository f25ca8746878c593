using System;

namespace CYVIVO
{
    public static partial class AppRuntime
    {
        /// <summary>
        /// 平台的错误处理：记录加载类型、初始化模块等过程中可以跳过的错误
        /// </summary>
        /// <param name="source">出错的对象（程序集、类型或模块）</param>
        /// <param name="error">错误</param>
        public static void PlatformErrorHandler(object source, Exception error)
        {
            Logger.Error($"平台错误（{source}）：{error?.GetExceptionDetail()}", error);
        }

        /// <summary>
        /// 从服务容器解析服务（与 Service.Resolve 相同）
        /// </summary>
        public static T GetService<T>() => Service.Resolve<T>();

        /// <summary>
        /// 当前身份的名称；未登录时为空串
        /// </summary>
        public static string UserName => Identity?.Name ?? string.Empty;

        /// <summary>
        /// 当前时间（服务器本地时间）
        /// </summary>
        public static DateTime Now => DateTime.Now;
    }
}
