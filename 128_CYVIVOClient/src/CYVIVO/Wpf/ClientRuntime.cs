using CYVIVO.Runtime;
using CYVIVO.Services;
using CYVIVO.View.Workbench;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 桌面客户端的运行时：当前的客户端程序、工作台（主窗口）、消息框与界面线程。
    /// 由 ClientApp 在启动时设置；服务与控制器仍从 AppRuntime.Service（同 <see cref="Service"/>）取得，
    /// 在客户端它们是数据门户的代理，方法在服务器执行。
    /// </summary>
    public static class ClientRuntime
    {
        /// <summary>当前的客户端程序</summary>
        public static IClientApp App { get; internal set; }

        /// <summary>工作台（主窗口打开之前为空）</summary>
        public static IWorkbench Workbench { get; set; }

        /// <summary>消息框</summary>
        public static IMessageService MessageService { get; set; } = new MessageService();

        /// <summary>界面线程</summary>
        public static MainThread MainThread { get; } = new MainThread();

        /// <summary>服务容器（同 AppRuntime.Service）</summary>
        public static ServiceContainer Service => AppRuntime.Service;

        /// <summary>程序中的模块（同 AppRuntime.GetAllModules）</summary>
        public static System.Collections.Generic.IList<CYVIVO.Modules.DomainModule> GetAllModules() => AppRuntime.GetAllModules();
    }
}
