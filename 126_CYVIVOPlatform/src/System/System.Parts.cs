/*
 * Contains small static helpers: empty checks for strings and sequences, dictionary lookups for
 * nullable keys or with an explicit default, conversion to a nullable double, NotIn, null-tolerant
 * exception text, and null tests. The two SystemExtension GetValue methods have no this parameter,
 * so they are called as SystemExtension.GetValue(dict, key, fallback) rather than as extensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Logging;
using Newtonsoft.Json;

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
    public static class NullableKeyDictionaryExtension
    {
        /// <summary>可空键对应的值；字典或键为 null、或没有该键时返回 default</summary>
        public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey? key) where TKey : struct
        {
            // This overload applies to a nullable struct key, such as int?; a key without a value
            // gives default instead of being looked up.
            if (dictionary == null || !key.HasValue) return default;
            return dictionary.TryGetValue(key.Value, out var value) ? value : default;
        }
    }

    /// <summary>
    /// 取值转换：可空数值
    /// </summary>
    public static class NullableNumberConvertExtension
    {
        /// <summary>转为 double?；null、DBNull 或空串为 null</summary>
        public static double? ToDoubleNullable(this object value)
        {
            if (value == null || value is DBNull) return null;
            if (value is string s && string.IsNullOrWhiteSpace(s)) return null;
            return Convert.ToDouble(value);
        }
    }

    /// <summary>
    /// 通用取值辅助：字典按键取值，没有该键时返回给定的默认值
    /// </summary>
    public static partial class SystemExtension
    {
        /// <summary>键对应的值；字典为 null 或没有该键时返回 defaultValue</summary>
        public static TValue GetValue<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
        {
            // For value-type keys the null test is always false, and the lookup proceeds normally.
            if (dictionary == null || key == null) return defaultValue;
            return dictionary.TryGetValue(key, out var value) ? value : defaultValue;
        }

        /// <summary>可空键：键为 null 或没有该键时返回 defaultValue</summary>
        public static TValue GetValue<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey? key, TValue defaultValue) where TKey : struct
        {
            if (dictionary == null || !key.HasValue) return defaultValue;
            return dictionary.TryGetValue(key.Value, out var value) ? value : defaultValue;
        }
    }

    /// <summary>
    /// 值是否在（不在）给定的几个值中
    /// </summary>
    public static class InValuesExtension
    {
        /// <summary>
        /// 值不等于给定的任何一个值
        /// </summary>
        public static bool NotIn<T>(this T value, params T[] values)
        {
            // Uses the default equality; passing an explicit null array or no values at all
            // returns true.
            return values == null || !values.Contains(value);
        }
    }

    public static class ExceptionToStringExtension
    {
        /// <summary>
        /// 异常的完整文本（含内部异常与堆栈），异常为空时返回空串
        /// </summary>
        public static string ToStringSafe(this Exception exc) => exc?.ToString() ?? string.Empty;
    }

    public static partial class SystemExtension
    {
        /// <summary>
        /// 枚举值的显示名（同 CYVIVO.LabelExtension.ToLabel）
        /// </summary>
        public static string ToLabel(Enum value) => CYVIVO.LabelExtension.ToLabel(value);
    }

    /// <summary>
    /// 空值判断（与 ObjectExtension.IsNotNull 相对）
    /// </summary>
    public static class ObjectNullExtension
    {
        /// <summary>
        /// 值是否为 null
        /// </summary>
        public static bool IsNull<T>(this T value) => value == null;
    }
}
