using System;
using System.Collections.Generic;
using CYVIVO.DataPortal;

namespace CYVIVO.Logging
{
    /// <summary>
    /// 请求的种类
    /// </summary>
    public enum RequestType
    {
        /// <summary>
        /// 按名称调用API的请求
        /// </summary>
        ApiRequest,

        /// <summary>
        /// 其它请求（数据门户、页面）
        /// </summary>
        Other
    }

    /// <summary>
    /// 一次请求的日志
    /// </summary>
    public class RequestLog
    {
        public RequestType RequestType { get; set; }

        /// <summary>
        /// 客户端地址
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// 请求的用户名
        /// </summary>
        public string User { get; set; }

        /// <summary>
        /// 请求的查询参数
        /// </summary>
        public IDictionary<string, object> Query { get; set; } = new Dictionary<string, object>();

        public ApiRequest ApiRequest { get; set; }

        public ApiResponse ApiResponse { get; set; }

        public DataPortalRequest DataPortalRequest { get; set; }

        public DataPortalResponse DataPortalResponse { get; set; }

        public bool IsSuccess { get; set; }

        public Exception Exception { get; set; }

        public DateTime StartTime { get; set; }

        /// <summary>
        /// 执行的毫秒数
        /// </summary>
        public long ExecutionTime { get; set; }
    }

    /// <summary>
    /// 请求日志的监听者：写入日志前通知 <see cref="LogManager.LogRequesting"/> 的处理方法
    /// </summary>
    public abstract class LogListerner
    {
        protected internal void OnLogRequesting(RequestLog log) => LogManager.OnLogRequesting(log);
    }
}
