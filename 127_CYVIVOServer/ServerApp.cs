/*
 * Acts as the server's IApp: Start registers itself in AppRuntime, sets up logging, creates every
 * concrete DomainModule from the assembly where DomainModule is defined, and initializes them in a
 * fixed order. After all modules have initialized it raises AllModulesIntialized, then
 * StartupCompleted. Program.Build calls Start once and then reads Modules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CYVIVO.Modules;

namespace CYVIVO.Server
{
    /// <summary>
    /// 应用服务器：找到并初始化程序中的所有模块
    /// </summary>
    public class ServerApp : IApp
    {
        public IList<DomainModule> Modules { get; } = new List<DomainModule>();

        public event EventHandler AllModulesIntialized;

        public event EventHandler StartupCompleted;

        /// <summary>
        /// Handlers added here are stored on AllModulesIntialized, so they run at the same point in
        /// Start.
        /// </summary>
        public event EventHandler MetaCompiled
        {
            add { this.AllModulesIntialized += value; }
            remove { this.AllModulesIntialized -= value; }
        }

        // 桌面客户端的启动阶段；服务器没有界面模块，不发生
        public event EventHandler RuntimeStarting;

        public event EventHandler ModuleOperations;

        public event EventHandler AppMetaCompleted;

        /// <summary>
        /// 按 SetupLevel 的顺序初始化每个模块，然后通知所有模块初始化完成与启动完成
        /// </summary>
        public void Start()
        {
            // This is assigned first, so code run during module initialization that reads
            // AppRuntime.App finds this instance.
            AppRuntime.App = this;
            // 日志经 092 的 log4net 配置（LogService 的日志器推到 Redis，由日志管道送入日志检索）
            CYVIVO.Logging.LogManager.Adapter = new CYVIVO.Log.Log4NetLoggerFactoryAdapter();
            // Activator.CreateInstance with true allows non-public parameterless constructors.
            // Because OrderBy buffers the sequence, every module is constructed before the first
            // one is initialized; sorting by full name makes the order among modules of the same
            // Level the same on every run.
            var modules = typeof(DomainModule).Assembly.GetTypes()
                .Where(t => typeof(DomainModule).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => (DomainModule)Activator.CreateInstance(t, true))
                .OrderBy(m => m.Level)
                .ThenBy(m => m.GetType().FullName);
            foreach (var module in modules)
            {
                module.Initialize(this);
                // A module is added only after its Initialize returns, so during initialization
                // Modules holds just the modules before it.
                this.Modules.Add(module);
                AppRuntime.Logger.Info("模块已初始化: " + module.GetType().FullName);
            }

            this.AllModulesIntialized?.Invoke(this, EventArgs.Empty);
            // Subscribers to AllModulesIntialized, including those added through MetaCompiled,
            // have already run by this point.
            this.StartupCompleted?.Invoke(this, EventArgs.Empty);
            AppRuntime.Logger.Info("应用启动完成，共 {0} 个模块".FormatArgs(this.Modules.Count));
        }
    }
}
