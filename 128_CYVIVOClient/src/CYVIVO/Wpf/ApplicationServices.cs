/*
 * Gives a second path to the client runtime's workbench and message service.
 */
using CYVIVO.View.Workbench;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 应用程序的服务：客户端运行时（ApplicationServices.ClientRuntime）的工作台与消息服务，同 <see cref="Wpf.ClientRuntime"/>
    /// </summary>
    public static class ApplicationServices
    {
        /// <summary>
        /// Each getter reads Wpf.ClientRuntime on every access, so the values always match what is
        /// currently set there.
        /// </summary>
        public static class ClientRuntime
        {
            /// <summary>工作台</summary>
            public static IWorkbench Workbench => Wpf.ClientRuntime.Workbench;

            /// <summary>消息服务</summary>
            public static IMessageService MessageService => Wpf.ClientRuntime.MessageService;
        }
    }
}
