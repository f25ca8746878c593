using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace CYVIVO.ReportServerCore.Utils.Api
{
    /// <summary>
    /// HTTP 帮助类：响应结果与响应头中的字符集
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>
        /// 响应头没有声明字符集时使用的编码
        /// </summary>
        public static Encoding DefaultEncoding { get; set; } = Encoding.UTF8;

        /// <summary>
        /// 从响应头的 Content-Type 取字符集名称（如 "utf-8"）；没有声明时为 null
        /// </summary>
        public static string GetEncodingFromHeaders(NameValueCollection headers)
        {
            var contentType = headers?["Content-Type"];
            if (string.IsNullOrEmpty(contentType)) return null;
            foreach (var part in contentType.Split(';'))
            {
                var item = part.Trim();
                if (item.StartsWith("charset=", StringComparison.OrdinalIgnoreCase))
                {
                    var charSet = item.Substring("charset=".Length).Trim().Trim('"', '\'');
                    return charSet.Length == 0 ? null : charSet;
                }
            }
            return null;
        }

        /// <summary>
        /// HTTP 响应结果
        /// </summary>
        public class HttpResult
        {
            /// <summary>
            /// 响应头
            /// </summary>
            public NameValueCollection Header { get; set; } = new NameValueCollection();

            /// <summary>
            /// 响应内容流
            /// </summary>
            public Stream Result { get; set; }

            /// <summary>
            /// 响应内容长度
            /// </summary>
            public long ContentLength { get; set; }
        }
    }
}
