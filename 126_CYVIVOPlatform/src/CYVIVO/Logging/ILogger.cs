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
