/*
 * Exposes CYVIVO.AppRuntime under the CYVIVO.Services namespace by forwarding every member. Reads
 * and writes here act on the same runtime state: setting Principal or InvOrg changes what
 * CYVIVO.AppRuntime returns, and this class caches no value of its own.
 */
using System.Security.Principal;
using CYVIVO.Configuration;
using CYVIVO.Logging;
using CYVIVO.Security;

namespace CYVIVO.Services
{
    /// <summary>
    /// <see cref="CYVIVO.AppRuntime"/> 在服务命名空间中的入口（调用方写作 CYVIVO.Services.AppRuntime）：各成员直接取自 CYVIVO.AppRuntime
    /// </summary>
    public static class AppRuntime
    {
        /// <summary>应用的服务容器</summary>
        public static ServiceContainer Service => CYVIVO.AppRuntime.Service;

        /// <summary>应用配置</summary>
        public static AppConfig Config => CYVIVO.AppRuntime.Config;

        /// <summary>日志</summary>
        public static ILogger Logger => CYVIVO.AppRuntime.Logger;

        /// <summary>当前用户</summary>
        public static IPrincipal Principal
        {
            // Both accessors forward, so a principal set by SecurityManager.IsAuthorized is
            // visible here and the other way round.
            get => CYVIVO.AppRuntime.Principal;
            set => CYVIVO.AppRuntime.Principal = value;
        }

        /// <summary>当前用户的身份</summary>
        public static IPlatformIdentity Identity => CYVIVO.AppRuntime.Identity;

        /// <summary>当前用户的 Id；未登录时为 0</summary>
        public static double IdentityId => CYVIVO.AppRuntime.IdentityId;

        /// <summary>当前库存组织</summary>
        public static int? InvOrg
        {
            // Both accessors forward to CYVIVO.AppRuntime.InvOrg. A null assignment is passed on
            // unchanged.
            get => CYVIVO.AppRuntime.InvOrg;
            set => CYVIVO.AppRuntime.InvOrg = value;
        }

        /// <summary>从服务容器解析服务</summary>
        public static T GetService<T>() => CYVIVO.AppRuntime.Service.Resolve<T>();

        /// <summary>Redis 操作（见 CYVIVO.AppRuntime.Redis）</summary>
        public static IRedis Redis => CYVIVO.AppRuntime.Redis;

        /// <summary>进程内事件总线</summary>
        public static CYVIVO.Events.EventBus EventBus => CYVIVO.AppRuntime.EventBus;

        /// <summary>程序运行的位置（服务端/客户端、是否直连数据库）</summary>
        public static AppLocation Location => CYVIVO.AppRuntime.Location;

        /// <summary>应用加载的全部模块</summary>
        public static System.Collections.Generic.IList<CYVIVO.Modules.DomainModule> GetAllModules() => CYVIVO.AppRuntime.GetAllModules();
    }
}
