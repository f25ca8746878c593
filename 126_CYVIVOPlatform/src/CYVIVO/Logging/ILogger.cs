/*
 * Defines the logging contract and a default logger that writes each entry as one timestamped,
 * level-tagged line to both the console and the trace listeners. The extension class in the CYVIVO
 * namespace adds exception-only, debug and format overloads to any ILogger. Its Debug reaches
 * TraceLogger's own debug level through a type check and falls back to Info for other loggers.
 */
using System;
using System.Diagnostics;

namespace CYVIVO.Logging
{
    /// <summary>
    /// 日志
    /// </summary>
    public interface ILogger
    {
        void Info(string message);

        void Warn(string message);

        void Error(string message, Exception exception = null);
    }

    /// <summary>
    /// 写到控制台与跟踪的日志
    /// </summary>
    public class TraceLogger : ILogger
    {
        public void Info(string message) => Write("INFO", message);

        public void Warn(string message) => Write("WARN", message);

        public void Debug(string message) => Write("DEBUG", message);

        /// <summary>
        /// The exception is appended after a newline through its ToString, so its type, message and
        /// stack trace land in the same entry.
        /// </summary>
        public void Error(string message, Exception exception = null)
            => Write("ERROR", exception == null ? message : message + Environment.NewLine + exception);

        private static void Write(string level, string message)
        {
            // Local time to the second, then the level in brackets, then the message.
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [{level}] {message}";
            Console.WriteLine(line);
            Trace.WriteLine(line);
        }
    }
}

namespace CYVIVO
{
    /// <summary>
    /// 日志的其它写法（在 CYVIVO 命名空间中，各部件不必引用 CYVIVO.Logging）
    /// </summary>
    public static class LoggerExtension
    {
        /// <summary>
        /// 记录异常：以异常的消息为日志消息
        /// </summary>
        public static void Error(this CYVIVO.Logging.ILogger logger, Exception exception) => logger.Error(exception?.Message, exception);

        /// <summary>
        /// 调试信息，默认按信息写入
        /// </summary>
        public static void Debug(this CYVIVO.Logging.ILogger logger, string message)
        {
            if (logger is CYVIVO.Logging.TraceLogger trace) trace.Debug(message);
            else logger.Info(message);
        }

        public static void InfoFormat(this CYVIVO.Logging.ILogger logger, string format, params object[] args) => logger.Info(Format(format, args));

        public static void WarnFormat(this CYVIVO.Logging.ILogger logger, string format, params object[] args) => logger.Warn(Format(format, args));

        public static void ErrorFormat(this CYVIVO.Logging.ILogger logger, string format, params object[] args) => logger.Error(Format(format, args));

        /// <summary>
        /// With no arguments the format passes through untouched, so a message containing braces
        /// such as {0} is not parsed and cannot raise a FormatException.
        /// </summary>
        private static string Format(string format, object[] args)
            => args == null || args.Length == 0 ? format : string.Format(format, args);
    }
}
