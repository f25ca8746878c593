/*
 * Writes one info log line with a step's message, its start and end times to the millisecond, and
 * the elapsed time.
 */
using System;
using CYVIVO.Logging;

namespace CYVIVO.APS.Common.Tools
{
    /// <summary>
    /// 耗时跟踪：把一段处理的耗时写入日志
    /// </summary>
    public static class TraceHelper
    {
        /// <summary>
        /// 记录“消息 + 起止时间 + 耗时(毫秒)”
        /// </summary>
        public static void TraceCostMsg(string message, DateTime startTime, DateTime endTime)
        {
            var log = LogManager.GetLogger(typeof(TraceHelper));
            // Formatting is skipped when info logging is off. Elapsed milliseconds print with no
            // decimals, so 1234.6 ms shows as 1235.
            if (!log.IsInfoEnabled) return;
            log.Info(string.Format("{0} {1:yyyy-MM-dd HH:mm:ss.fff} - {2:yyyy-MM-dd HH:mm:ss.fff}，耗时 {3:0} 毫秒", message, startTime, endTime, (endTime - startTime).TotalMilliseconds));
        }
    }
}
