/*
 * A SQL log record: the LogBase fields plus the connection used.
 */
using Nest;

namespace CYVIVO.LogData
{
    /// <summary>
    /// SQL日志记录类
    /// </summary>
    public class LogSql : LogBase
    {
        /// <summary>
        /// Has no mapping attribute, so it keeps its default field name.
        /// </summary>
        public string Connection { get; set; }
    }
}
