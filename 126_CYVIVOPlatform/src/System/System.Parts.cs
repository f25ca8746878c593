using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace System
{
    /// <summary>
    /// 字符串的扩展
    /// </summary>
    public static class StringIsEmptyExtension
    {
        /// <summary>
        /// 是否为 null 或空串（同 IsNullOrEmpty）
        /// </summary>
        public static bool IsEmpty(this string value) => string.IsNullOrEmpty(value);
    }

    /// <summary>
    /// 集合是否为空（null 或没有元素）
    /// </summary>
    public static class EnumerableIsEmptyExtension
    {
        /// <summary>集合为 null 或没有元素</summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source) => source == null || !System.Linq.Enumerable.Any(source);
    }

    /// <summary>
    /// 泛型字典扩展（可空键）：键为 null 或没有该键时为默认值
    /// </summary>
    public static class GroupS2NullableKeyDictionaryExtension
    {
        /// <summary>可空键对应的值；字典或键为 null、或没有该键时返回 default</summary>
        public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey? key) where TKey : struct
        {
            if (dictionary == null || !key.HasValue) return default;
            return dictionary.TryGetValue(key.Value, out var value) ? value : default;
        }
    }

    /// <summary>
    /// 取值转换：可空数值
    /// </summary>
    public static class GroupS2ConvertExtension
    {
        /// <summary>转为 double?；null、DBNull 或空串为 null</summary>
        public static double? ToDoubleNullable(this object value)
        {
            if (value == null || value is DBNull) return null;
            if (value is string s && string.IsNullOrWhiteSpace(s)) return null;
            return Convert.ToDouble(value);
        }
    }
}
