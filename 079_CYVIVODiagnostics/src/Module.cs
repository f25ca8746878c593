/*
 * Wires up diagnostics when the module initializes. Where the app connects to data directly, the
 * stack-trace listeners are added only after all modules have finished initializing.
 * Independently, when the config value Log.EnableEntityLog is true (false if absent), the three
 * repository events are routed to EntityLogListerner and its background writer is started. The
 * event handlers are subscribed before Start, so events raised early simply wait in the queue.
 */
using CYVIVO.Data;
using CYVIVO.DataPortal;
using CYVIVO.Diagnostics.StackTrace;
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.LogData;
using CYVIVO.Modules;
using Newtonsoft.Json;

namespace CYVIVO.Diagnostics
{
    /// <summary>
    /// 日志模块
    /// </summary>
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            if (AppRuntime.Location.ConnectDataDirectly)
            {

                // Registration is deferred to AllModulesIntialized rather than run during this
                // module's own Initialize.
                app.AllModulesIntialized += (s, e) =>
                {
                    RegistListener();
                };
            }
            //是否在领域层记录实体日志
            if (AppRuntime.Config.Get<bool>("Log.EnableEntityLog", false))
            {
                //注册实体提交日志中间件
                RepositoryDataProvider.Submitted += EntityLogListerner.RepositoryDataProvider_Submitted;

                //注册实体执行场景日志中间件
                RepositoryDataProvider.Executed += EntityLogListerner.RepositoryDataProvider_Executed;

                //注册批量添加场景日志中间件
                RepositoryDataProvider.BatchInserted += EntityLogListerner.RepositoryDataProvider_BatchInserted;

                //启动实体日志写入工作
                EntityLogListerner.Start();
            }
        }

        /// <summary>
        /// 注册流程中间件
        /// </summary>
        private void RegistListener()
        {
            //日志记录中间件
            EventTrace.AddListener(new DbCommandListerner());
            // FetchRequestListener and UpdateRequestListener never report an event as writable, so
            // they add no records.
            EventTrace.AddListener(new FetchRequestListener());
            EventTrace.AddListener(new UpdateRequestListener());
            EventTrace.AddListener(new ApiRequestListener());

            //共用监听器
            EventTrace.AddListener(new SubmitArgsListener());
            EventTrace.AddListener(new CacheListener());
            EventTrace.AddListener(new SubmittingListener());
            EventTrace.AddListener(new SubmittedListener());
            EventTrace.AddListener(new ValidateListener());
            EventTrace.AddListener(new DataPortalRequestListener());
        }
    }
}
