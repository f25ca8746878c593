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

        /// <summary>
        /// 记录异常：以异常的消息为日志消息
        /// </summary>
        void Error(Exception exception) => this.Error(exception?.Message, exception);

        /// <summary>
        /// 调试信息，默认按信息写入
        /// </summary>
        void Debug(string message) => this.Info(message);

        void InfoFormat(string format, params object[] args) => this.Info(Format(format, args));

        void WarnFormat(string format, params object[] args) => this.Warn(Format(format, args));

        void ErrorFormat(string format, params object[] args) => this.Error(Format(format, args));

        private static string Format(string format, object[] args)
            => args == null || args.Length == 0 ? format : string.Format(format, args);
    }

    /// <summary>
    /// 写到控制台与跟踪的日志
    /// </summary>
    public class TraceLogger : ILogger
    {
        public void Info(string message) => Write("INFO", message);

        public void Warn(string message) => Write("WARN", message);

        public void Debug(string message) => Write("DEBUG", message);

        public void Error(string message, Exception exception = null)
            => Write("ERROR", exception == null ? message : message + Environment.NewLine + exception);

        private static void Write(string level, string message)
        {
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [{level}] {message}";
            Console.WriteLine(line);
            Trace.WriteLine(line);
        }
    }
}
