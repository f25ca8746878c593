/*
 * Holds process-wide runtime state as static members: the service container, configuration,
 * logger, run location and current app, plus the caller's principal and inventory organization.
 * Principal and InvOrg are kept per async execution context through AsyncLocal. In a UI process
 * (Location.IsUI) they are also copied into a static fallback that every thread shares, and
 * Identity and IdentityId are derived from Principal. Location.IsUI is read on every get and set,
 * so it must be set before a principal or organization is assigned, or the UI fallback stays
 * unfilled. ResourceService keeps its culture per execution context and raises CultureChanged when
 * it changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using CYVIVO.Configuration;
using CYVIVO.Logging;
using CYVIVO.Modules;
using CYVIVO.Security;
using CYVIVO.Services;

namespace CYVIVO
{
    /// <summary>
    /// 应用程序运行时：服务容器、配置、日志、当前身份与组织
    /// </summary>
    public static partial class AppRuntime
    {
        /// <summary>
        /// An AsyncLocal value flows into code started from the current async context, but a value
        /// set inside an awaited callee does not flow back to the caller.
        /// </summary>
        private static readonly AsyncLocal<IPrincipal> _principal = new AsyncLocal<IPrincipal>();
        /// <summary>
        /// Same per-context storage for the inventory organization. Null means no organization has
        /// been set in this context.
        /// </summary>
        private static readonly AsyncLocal<int?> _invOrg = new AsyncLocal<int?>();

        /// <summary>
        /// 服务容器
        /// </summary>
        public static ServiceContainer Service { get; } = new ServiceContainer();

        /// <summary>
        /// 应用配置
        /// </summary>
        public static AppConfig Config { get; set; } = new AppConfig();

        /// <summary>
        /// 日志
        /// </summary>
        public static ILogger Logger { get; set; } = new TraceLogger();

        /// <summary>
        /// 应用程序运行的位置
        /// </summary>
        public static AppLocation Location { get; } = new AppLocation();

        /// <summary>
        /// 语言资源
        /// </summary>
        public static ResourceService ResourceService => ResourceService.Current;

        /// <summary>
        /// 是否收集界面中要翻译的文字（语言资源的收集开关，默认开启）
        /// </summary>
        public static bool EnabledLocalizationCollect { get; set; } = true;

        /// <summary>
        /// 当前应用
        /// </summary>
        public static IApp App { get; set; }

        /// <summary>
        /// 当前请求的用户。界面程序（Location.IsUI）只有一个登录的用户：在任何线程上设置的都是它，
        /// 没有按调用设置时取它（界面线程每处理一个消息就恢复它的执行上下文，按调用保存的值留不下来）
        /// </summary>
        public static IPrincipal Principal
        {
            // The per-context value wins. The UI fallback is used only when that value is null,
            // and a server process gets null instead.
            get => _principal.Value ?? (Location.IsUI ? _uiPrincipal : null);
            set
            {
                _principal.Value = value;
                // Because the fallback is overwritten even with null, assigning null in a UI
                // process makes later reads return null rather than the AnonymousPrincipal the
                // field started with.
                if (Location.IsUI) _uiPrincipal = value;
            }
        }

        // 界面程序登录之前（与注销之后）是匿名用户
        private static IPrincipal _uiPrincipal = new AnonymousPrincipal();
        /// <summary>
        /// Starts as null, so a UI process has no organization until InvOrg is assigned.
        /// </summary>
        private static int? _uiInvOrg;

        /// <summary>
        /// 当前请求的身份
        /// </summary>
        public static IPlatformIdentity Identity => Principal?.Identity as IPlatformIdentity;

        /// <summary>
        /// 当前身份的Id
        /// </summary>
        public static double IdentityId => Identity?.Id ?? 0;

        /// <summary>
        /// 当前库存组织
        /// </summary>
        public static int? InvOrg
        {
            // Resolved in the same order as Principal: the context value first, then the UI
            // fallback, then null.
            get => _invOrg.Value ?? (Location.IsUI ? _uiInvOrg : null);
            set
            {
                _invOrg.Value = value;
                // Assigning null here in a UI process likewise clears the shared fallback.
                if (Location.IsUI) _uiInvOrg = value;
            }
        }

        /// <summary>
        /// 当前租户
        /// </summary>
        public static object TenantId => Context.DistributionContext.ClientContext["TenantId"];

        /// <summary>
        /// 是否运行在客户端
        /// </summary>
        public static bool IsOnClient() => Location.IsUI;

        /// <summary>
        /// 是否运行在服务端
        /// </summary>
        public static bool IsOnServer() => !Location.IsUI;

        /// <summary>
        /// 已初始化的模块，每个程序集一个（调用者按模块的程序集扫描类型；模块编在同一程序集中时只扫描一次）
        /// </summary>
        public static IList<DomainModule> GetAllModules() => App?.Modules.GroupBy(m => m.Assembly).Select(g => g.First()).ToList() ?? new List<DomainModule>();
    }

    /// <summary>
    /// 应用程序运行的位置
    /// </summary>
    public class AppLocation
    {
        /// <summary>
        /// 是否直接连接数据库（服务端为真）
        /// </summary>
        public bool ConnectDataDirectly { get; set; } = true;

        /// <summary>
        /// 是否为界面程序
        /// </summary>
        public bool IsUI { get; set; }

        /// <summary>
        /// 是否为WPF界面程序
        /// </summary>
        public bool IsWPFUI { get; set; }

        /// <summary>
        /// 是否运行在测试中
        /// </summary>
        public bool IsTest { get; set; }

        /// <summary>
        /// 数据门户模式
        /// </summary>
        public DataPortal.DataPortalMode DataPortalMode { get; set; } = DataPortal.DataPortalMode.Local;
    }

    /// <summary>
    /// 语言资源服务
    /// </summary>
    public class ResourceService
    {
        /// <summary>
        /// An instance field, but Current is one shared static instance. Replacing Current leaves
        /// behind any cultures set on the old instance.
        /// </summary>
        private readonly AsyncLocal<string> _culture = new AsyncLocal<string>();

        /// <summary>
        /// 当前的语言资源服务（客户端的本地化模块换成它的服务）
        /// </summary>
        public static ResourceService Current { get; set; } = new ResourceService();

        /// <summary>
        /// 可选的语言文化（名称、编码）
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<CYVIVO.Localization.NameValue> Cultures { get; set; } = new System.Collections.ObjectModel.ObservableCollection<CYVIVO.Localization.NameValue>();

        /// <summary>
        /// 加载资源（由继承者实现）
        /// </summary>
        public virtual void Load() { }

        /// <summary>
        /// 语言文化改变之后
        /// </summary>
        protected virtual void OnCultureChanged() => this.CultureChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// 当前语言文化
        /// </summary>
        public string Culture
        {
            // When no culture has been set in this context, the current thread's culture name (for
            // example "en-US") is returned.
            get => _culture.Value ?? Thread.CurrentThread.CurrentCulture.Name;
            set
            {
                // Compares with the stored value, not with the fallback. If nothing is stored,
                // assigning the thread's own culture name still stores it and raises the event.
                if (_culture.Value == value) return;
                _culture.Value = value;
                // Raised after the value is stored and on the setting thread, so handlers that
                // read Culture see the new value.
                this.OnCultureChanged();
            }
        }

        /// <summary>
        /// 语言文化改变之后（界面据此重新翻译标签）
        /// </summary>
        public event EventHandler CultureChanged;
    }
}
