/*
 * Times a block used in a using statement. StartNew starts a stopwatch, and Dispose stops it and
 * logs the prefix followed by the elapsed milliseconds.
 */
using System;
using System.Diagnostics;

namespace CYVIVO.Util
{
    public class DurationChecker : IDisposable
    {
        private readonly Stopwatch _stopwatch;
        /// <summary>
        /// The prefix is static, so every Dispose logs with the prefix from the latest StartNew
        /// call.
        /// </summary>
        private static string _loggerPrefix;

        private DurationChecker()
        {
            _stopwatch = Stopwatch.StartNew();
        }

        public static DurationChecker StartNew(string loggerPrefix = null)
        {
            _loggerPrefix = loggerPrefix;
            return new DurationChecker();
        }

        public void Dispose()
        {
            _stopwatch.Stop();
            AppRuntime.Logger.Info(_loggerPrefix + Elapsed.TotalMilliseconds + " ms");
        }

        public TimeSpan Elapsed => _stopwatch.Elapsed;
    }
}
