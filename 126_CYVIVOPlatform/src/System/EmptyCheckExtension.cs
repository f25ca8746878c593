using System.Collections.Generic;
using System.Linq;

namespace System
{
    /// <summary>
    /// 值是否为空：可空值为 null 时为空；值类型（不可空）永不为空；
    /// 装箱后的值为 null、DBNull 或空字符串时为空。
    /// 数值为 0 不算空：调用方需要时另行判断（如 qty.IsNullOrEmpty() || qty &lt;= 0）。
    /// </summary>
    public static class EmptyCheckExtension
    {
        /// <summary>可空值为 null</summary>
        public static bool IsNullOrEmpty<T>(this T? value) where T : struct => !value.HasValue;

        /// <summary>可空值不为 null</summary>
        public static bool IsNotEmpty<T>(this T? value) where T : struct => value.HasValue;

        /// <summary>不可空的值永不为空</summary>
        public static bool IsNullOrEmpty<T>(this T value) where T : struct => false;

        /// <summary>值为 null、DBNull 或空字符串</summary>
        public static bool IsNullOrEmpty(this object value)
            => value == null || value is DBNull || (value is string s && s.Length == 0);

        /// <summary>集合不为 null 且至少有一项</summary>
        public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> source) => source != null && source.Any();
    }
}
