using System;
using System.Collections.Generic;

namespace CYVIVO.Log
{
    /// <summary>
    /// Structured record pushed to Redis for the log search system; fields not covered below are
    /// carried in Contents.
    /// </summary>
    public class LogInfo
    {
        /// <summary>
        /// 日志Id
        /// </summary>
        public string LogId { get; set; }
        /// <summary>
        /// 日志序号
        /// </summary>
        public long LogNum { get; set; }
        /// <summary>
        /// 日志时间
        /// </summary>
        public DateTimeOffset LogTime { get; set; }
        /// <summary>
        /// 项目
        /// </summary>
        public string Topic { get; set; }
        /// <summary>
        /// 来源IP
        /// </summary>
        public string Source { get; set; }
        /// <summary>
        /// 线程名称
        /// </summary>
        public string ThreadName { get; set; }
        /// <summary>
        /// 环境
        /// </summary>
        public string Env { get; set; }
        /// <summary>
        /// 日志内容
        /// </summary>
        public IDictionary<string,object> Contents { get; set; }
    }
}
