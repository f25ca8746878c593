/*
 * Describes one logger entry: logger name, level, message, thread, time, code location, user,
 * exception and identity. It has no NEST mapping attributes, so its fields keep their default
 * names. ToString returns the whole entry as JSON.
 */
using Newtonsoft.Json;
using Nest;
using System;

namespace CYVIVO.LogData
{
    public class LoggingData
    {
        /// <summary>
        /// ES的ID
        /// </summary>
        public object _id { get; set; }

        //Logger的名称
        public string LoggerName { get; set; }

        /// <summary>
        /// 日志级别
        /// </summary>
        public string Level { get; set; }

        //日志消息
        public string Message { get; set; }

        /// <summary>
        /// 线程名称
        /// </summary>
        public string ThreadName { get; set; }

        //日志记录时间
        public DateTime TimeStamp { get; set; }

        //存储日志时的代码路径
        public LocationInfo LocationInfo { get; set; }

        //系统用户
        public string UserName { get; set; }

        //异常详细信息
        public string ExceptionString { get; set; }

        //操作员
        public string Identity { get; set; }

        /// <summary>
        /// 平台为单位
        /// </summary>
        public string Demain { get; set; }

        /// <summary>
        /// Serializes every public property, including the nested LocationInfo, with Json.NET
        /// default settings.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
