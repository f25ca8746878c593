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
    }
}
