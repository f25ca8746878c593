using System.Collections.Generic;

namespace System
{
    /// <summary>
    /// 字符串扩展
    /// </summary>
    public static class StringExtension
    {
        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

        public static bool IsNotEmpty(this string value) => !string.IsNullOrEmpty(value);

        public static bool IsNullOrWhiteSpace(this string value) => string.IsNullOrWhiteSpace(value);

        public static string FormatArgs(this string format, params object[] args) => string.Format(format, args);

        /// <summary>
        /// 以分隔符连接
        /// </summary>
        public static string Concat(this IEnumerable<string> values, string separator) => string.Join(separator, values);
    }
}
