/*
 * Starts up the desktop client and handles login and inventory-organization changes. Startup marks
 * the runtime as a UI that reaches data through the remote data portal, stores the configuration
 * and this instance in AppRuntime and ClientRuntime, and registers the platform commands. It then
 * initializes each module that FindModules returns and raises the startup events in a fixed order.
 * FindModules walks the entry assembly, the CYVIVO*.dll files beside it and their CYVIVO
 * references, and creates every concrete DomainModule type. Login and ChangeInvOrg update
 * AppRuntime first and raise their event afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CYVIVO.Configuration;
using CYVIVO.DataPortal;
using CYVIVO.MetaModel.View;
using CYVIVO.Modules;
using CYVIVO.Rbac.Security;
using CYVIVO.Runtime;
using CYVIVO.Security;
using CYVIVO.Wpf.Command;
using Microsoft.Extensions.Configuration;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 桌面客户端程序：把运行时设为客户端（服务与控制器是数据门户的代理，方法在 DataPortal.Url 的服务器执行），
    /// 登记平台的命令，按顺序初始化程序中的每个模块（领域模块，再界面模块）并发出启动各阶段的事件；登录、切换库存组织。
    /// </summary>
    public partial class ClientApp : IClientApp
    {
        /// <summary>
        /// Filled by Startup in initialization order; a module is added only after its Initialize
        /// returns.
        /// </summary>
        public IList<DomainModule> Modules { get; } = new List<DomainModule>();

        /// <summary>
        /// Startup raises RuntimeStarting, then AllModulesIntialized through StartupCompleted, one
        /// after another. LoginSuccessed is raised by Login, and ChangedInvOrg by ChangeInvOrg and
        /// OnChangedInvOrg.
        /// </summary>
        public event EventHandler RuntimeStarting;
        public event EventHandler AllModulesIntialized;
        public event EventHandler MetaCompiled;
        public event EventHandler ModuleOperations;
        public event EventHandler AppMetaCompleted;
        public event EventHandler StartupCompleted;
        public event EventHandler LoginSuccessed;
        public event EventHandler ChangedInvOrg;

        /// <summary>
        /// 启动：运行时设为客户端，读取设置（服务器的地址 DataPortal.Url，默认 http://127.0.0.1:5080/DataPortal），
        /// 初始化 <paramref name="entryAssembly"/> 与它引用的 CYVIVO 程序集中的全部模块
        /// </summary>
        public void Startup(IConfiguration configuration, Assembly entryAssembly)
        {
            // These flags make the client keep no direct database connection, so every data call
            // goes through the remote data portal.
            AppRuntime.Location.IsUI = true;
            AppRuntime.Location.IsWPFUI = true;
            AppRuntime.Location.ConnectDataDirectly = false;
            AppRuntime.Location.DataPortalMode = DataPortalMode.Remote;
            AppRuntime.Config = new AppConfig(configuration);
            AppRuntime.Service.Register<IConfiguration>(configuration);
            // Both runtimes point at this instance before any module runs, so modules can reach
            // the app during Initialize.
            AppRuntime.App = this;
            ClientRuntime.App = this;
            RegisterPlatformCommands();

            // Raised before any module is found or initialized, so only handlers attached before
            // Startup receive it.
            this.RuntimeStarting?.Invoke(this, EventArgs.Empty);
            foreach (var module in FindModules(entryAssembly))
            {
                // An exception from Initialize ends Startup; that module and all later ones are
                // not added, and no later event is raised.
                module.Initialize(this);
                this.Modules.Add(module);
                AppRuntime.Logger.Info("模块已初始化: " + module.GetType().FullName);
            }
            // These five events fire back to back with no work between them. Handlers that modules
            // attached during Initialize receive each of them.
            this.AllModulesIntialized?.Invoke(this, EventArgs.Empty);
            this.MetaCompiled?.Invoke(this, EventArgs.Empty);
            this.ModuleOperations?.Invoke(this, EventArgs.Empty);
            this.AppMetaCompleted?.Invoke(this, EventArgs.Empty);
            this.StartupCompleted?.Invoke(this, EventArgs.Empty);
            AppRuntime.Logger.Info("客户端启动完成，共 {0} 个模块，服务器 {1}".FormatArgs(this.Modules.Count, AppRuntime.Config.Get<string>("DataPortal.Url")));
        }

        /// <summary>
        /// 平台的命令：视图元数据中的命令取命令类型上的 CommandAttribute；默认命令与查询命令可以按名称引用
        /// </summary>
        public static void RegisterPlatformCommands()
        {
            // Lets view metadata create command instances through CommandAttribute.
            WPFCommandNames.CreateCommand = CommandAttribute.CreateCommand;
            // The Contains checks make repeated calls add no duplicates.
            foreach (var type in new[] { typeof(ListAddCommand), typeof(ListEditCommand), typeof(ListDeleteCommand), typeof(ListSaveCommand), typeof(FormSaveCommand), typeof(UndoCommand), typeof(RedoCommand) })
                if (!WPFCommandNames.AllDefaultCommands.Contains(type)) WPFCommandNames.AllDefaultCommands.Add(type);
            if (!WPFEntityViewMeta.DefaultBehaviors.Contains(typeof(Behaviors.MementoViewBehavior))) WPFEntityViewMeta.DefaultBehaviors.Add(typeof(Behaviors.MementoViewBehavior));
            foreach (var type in new[] { typeof(QueryCommand), typeof(ClearQueryCommand) })
                if (!WPFCommandNames.QueryCommands.Contains(type)) WPFCommandNames.QueryCommands.Add(type);
        }

        /// <summary>
        /// 程序中的模块：入口程序集、它旁边的 CYVIVO 程序集（如只由 XAML 引用的 CYVIVO.Wpf.Common）与它们（递归）引用的
        /// CYVIVO 程序集中的每个模块类，按 SetupLevel（界面模块在后）与类名排序
        /// </summary>
        public static IList<DomainModule> FindModules(Assembly entryAssembly)
        {
            // Assemblies are keyed by FullName, so each one is scanned once even when several
            // others reference it.
            var assemblies = new Dictionary<string, Assembly>();
            // A null entry assembly is pushed too but skipped in the loop. A null Location gives a
            // null folder, so the folder scan is skipped.
            var pending = new Stack<Assembly>(new[] { entryAssembly, typeof(ClientApp).Assembly, typeof(DomainModule).Assembly });
            var folder = System.IO.Path.GetDirectoryName(entryAssembly?.Location);
            if (!string.IsNullOrEmpty(folder))
                foreach (var file in System.IO.Directory.GetFiles(folder, "CYVIVO*.dll"))
                    pending.Push(Assembly.LoadFrom(file));
            while (pending.Count > 0)
            {
                var assembly = pending.Pop();
                // Skipping names already seen also ends the walk when references form a cycle.
                if (assembly == null || assemblies.ContainsKey(assembly.FullName)) continue;
                assemblies[assembly.FullName] = assembly;
                // The prefix match is ordinal and case-sensitive, so only references named
                // "CYVIVO…" are followed.
                foreach (var reference in assembly.GetReferencedAssemblies().Where(a => a.Name.StartsWith("CYVIVO", StringComparison.Ordinal)))
                    pending.Push(Assembly.Load(reference));
            }
            // Non-public parameterless constructors are allowed. Sorting by Level and then by
            // ordinal full name makes the order repeatable: for two modules at the same level
            // named A.X and B.Y, A.X is initialized first.
            return assemblies.Values
                .SelectMany(a => a.GetTypesSafely())
                .Where(t => typeof(DomainModule).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (DomainModule)Activator.CreateInstance(t, true))
                .OrderBy(m => m.Level)
                .ThenBy(m => m.GetType().FullName, StringComparer.Ordinal)
                .ToList();
        }

        /// <summary>
        /// 登录：103 的身份验证控制器在服务器上验证账号与密码；成功后客户端的当前用户、库存组织为它的，发出 LoginSuccessed
        /// </summary>
        public LoginUser Login(string userCode, string password)
        {
            // Describes this machine to the server along with the credentials.
            var info = new LoginInfo
            {
                DeviceName = Environment.MachineName,
                OperatingSystem = Environment.OSVersion.VersionString,
                SystemType = "WPF"
            };
            // If this call throws, Principal and InvOrg keep their previous values and
            // LoginSuccessed is not raised.
            var user = AppRuntime.Service.Resolve<AuthenticationController>().Login(userCode, password, info);
            AppRuntime.Principal = new DataPortalPrincipal(user);
            // The current inventory organization comes from the server for the user who just
            // logged in.
            AppRuntime.InvOrg = AppRuntime.Service.Resolve<IUserService>().GetCurInvOrgCode(user.Id);
            this.LoginSuccessed?.Invoke(this, EventArgs.Empty);
            return user;
        }

        /// <summary>
        /// Null is accepted and clears the organization. Handlers see the new value because it is
        /// set before the event is raised.
        /// </summary>
        public void ChangeInvOrg(int? invOrg)
        {
            AppRuntime.InvOrg = invOrg;
            this.ChangedInvOrg?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>退出程序</summary>
        public void Shutdown() => System.Windows.Application.Current.Shutdown();
    }
}
