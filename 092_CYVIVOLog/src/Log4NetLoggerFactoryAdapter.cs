/*
 * Configures log4net for the repository of the assembly that constructs the adapter, sets up an
 * optional Redis client for shipping logs, and subscribes to database error events so that failed
 * commands get logged. The constructor does all of this setup. GetLogger then wraps log4net
 * loggers in Log4NetLogger. Each instance adds its own handler to the static
 * DbAccesserFactory.Error event.
 */
using log4net;
using log4net.Config;
using LogManager = log4net.LogManager;
using CYVIVO;
using CYVIVO.Data;
using CYVIVO.Logging;
using System;
using System.Diagnostics;
using System.IO;

namespace CYVIVO.Log
{
    public class Log4NetLoggerFactoryAdapter : ILoggerFactoryAdapter
    {
        public Log4NetLoggerFactoryAdapter()
        {
            #region 初始化日志配置

            // The repository and the folder searched for log4net.config both come from the calling
            // assembly, not from this library.
            var assembly = System.Reflection.Assembly.GetCallingAssembly();
            var repository = log4net.LogManager.GetRepository(assembly);
            string configFile = Path.Combine(Path.GetDirectoryName(assembly.Location), "log4net.config");
            if (File.Exists(configFile))
            {
                // ConfigureAndWatch reapplies the configuration whenever the file changes on disk.
                XmlConfigurator.ConfigureAndWatch(repository, new FileInfo(configFile));
            }
            else
            {
                var type= typeof(Log4NetLoggerFactoryAdapter);
                // The fallback is a log4net.config embedded in this adapter's assembly, resolved
                // against the adapter type's namespace. If that is also absent, the repository
                // stays unconfigured.
                using (var stream = type.Assembly.GetManifestResourceStream(type, "log4net.config"))
                {
                    string remarks = string.Empty;
                    if (stream != null)
                    {
                        XmlConfigurator.Configure(repository, stream);
                        remarks = "已从适配器嵌入资源加载默认日志配置文件";
                    }
                    // The trace line is written whenever the file is missing. Remarks stays empty
                    // if the embedded resource was not found either.
                    Trace.WriteLine("Log4NetLoggerFactoryAdapter初始化日志适配时找不到配置文件：" + configFile + Environment.NewLine + remarks);
                }
            }
            #endregion

            // With no LogRedisConnectionStrings options (null default), the LogRedisHelper client
            // is never initialized.
            var logRedisConnectionOptions = AppRuntime.Config.Get<CYVIVO.Caches.CSRedisCacheOptions>("LogRedisConnectionStrings", null);
            if (logRedisConnectionOptions != null)
            {
                RedisHelper<LogRedisHelper>.Initialization(new CSRedis.CSRedisClient(
                        logRedisConnectionOptions.Host + ",password=" + logRedisConnectionOptions.Password + ","
                      + $"defaultDatabase={logRedisConnectionOptions.DbName},poolsize={logRedisConnectionOptions.Poolsize},"
                      + $"ssl={logRedisConnectionOptions.SSL},writeBuffer={logRedisConnectionOptions.WriteBuffer}")
                 );
            }
            /*观察DbAccesser.Error事件*/
            DbAccesserFactory.Error += DbAccesser_Error;
        }

        /// <summary>
        /// The constructor does not subscribe this handler. When it is subscribed, it logs each
        /// prepared command at Debug on LoggerSql.
        /// </summary>
        public void DbAccesser_DbCommandPrepared(object sender, DbEventArgs e)
        {
            LogService.LoggerSql.Debug( GetMessage(e), e.Exception);
        }

        private void DbAccesser_Error(object sender, DbEventArgs e)
        {
            LogService.LoggerError.Error( GetMessage(e), e.Exception);
        }

        private string GetMessage(DbEventArgs e)
        {
            // Prefixing the command trace with the scope id lets entries from one scope be
            // correlated.
            return "ScopeId:" + e.ScopeId + "\r\n" + e.DbCommand.ToTraceString();
        }
        #region ILoggerFactoryAdapter 成员

        public CYVIVO.Logging.ILog GetLogger(string key)
        {
            // The key-based overload resolves the repository from its own caller. It matches the
            // configured repository only when that caller is the assembly that constructed the
            // adapter.
            return new Log4NetLogger(LogManager.GetLogger(System.Reflection.Assembly.GetCallingAssembly(), key));
        }

        public CYVIVO.Logging.ILog GetLogger(Type type)
        {
            return new Log4NetLogger(LogManager.GetLogger(type));
        }
        #endregion
    }
}
