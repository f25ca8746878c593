/*
 * Adapter that forwards each framework ILog call to the log4net method of the same level, passing
 * the message and optional exception on unchanged. Only the Debug and Info levels expose an
 * enabled check.
 */
using System;

namespace CYVIVO.Log
{
    /// <summary>
    /// 把 log4net 的日志包装成框架的 <see cref="CYVIVO.Logging.ILog"/>
    /// </summary>
    public class Log4NetLogger : CYVIVO.Logging.ILog
    {
        private readonly log4net.ILog _log;

        public Log4NetLogger(log4net.ILog log)
        {
            // A null logger fails when the adapter is built, not at the first log call.
            _log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public bool IsDebugEnabled => _log.IsDebugEnabled;

        public bool IsInfoEnabled => _log.IsInfoEnabled;

        public void Debug(object message, Exception exception = null) => _log.Debug(message, exception);

        public void Info(object message, Exception exception = null) => _log.Info(message, exception);

        public void Warn(object message, Exception exception = null) => _log.Warn(message, exception);

        public void Error(object message, Exception exception = null) => _log.Error(message, exception);

        public void Fatal(object message, Exception exception = null) => _log.Fatal(message, exception);
    }
}
