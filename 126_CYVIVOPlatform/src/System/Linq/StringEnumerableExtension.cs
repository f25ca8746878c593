using System.Collections.Generic;

namespace System.Linq
{
    /// <summary>
    /// 字符串序列扩展
    /// </summary>
    public static class StringEnumerableExtension
    {
        /// <summary>
        /// 以分隔符连接
        /// </summary>
        public static string Concat(this IEnumerable<string> values, string separator) => string.Join(separator, values);

        /// <summary>
        /// 各项的文字以分隔符（默认逗号）连接；序列为 null 时为空字符串
        /// </summary>
        public static string Join<T>(this IEnumerable<T> values, string separator = ",")
            => values == null ? string.Empty : string.Join(separator, values);

        /// <summary>同 Join</summary>
        public static string JoinToString<T>(this IEnumerable<T> values, string separator = ",") => values.Join(separator);
    }
}
