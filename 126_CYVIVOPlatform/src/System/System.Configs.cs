/*
 * Converts DateTime values to server local time based on their Kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace System
{
    /// <summary>
    /// 服务器本地时间的扩展
    /// </summary>
    public static class ServerTimeExtension
    {
        /// <summary>
        /// 转换为服务器本地时间：UTC 时间转为本地时间，其余（本地或未指明）原样返回
        /// </summary>
        public static DateTime ToServerLocalTime(this DateTime dateTime)
        {
            // An Unspecified kind is treated as already local and returned unchanged, so only UTC
            // values are shifted by the server's offset.
            return dateTime.Kind == DateTimeKind.Utc ? dateTime.ToLocalTime() : dateTime;
        }
    }
}
