namespace CYVIVO.LogData
{
    /// <summary>
    /// Level and LoggerName filter on the matching LoggingData properties.
    /// </summary>
    public class LoggingDataCriteria : CriteriaBase
    {
        /// <summary>
        /// 日志级别
        /// </summary>
        public string Level { get; set; }

        /// <summary>
        /// 日志器名称
        /// </summary>
        public string LoggerName { get; set; }

    }
}
