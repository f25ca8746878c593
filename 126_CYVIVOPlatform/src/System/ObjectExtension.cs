/*
 * Converts arbitrary values, typically strings or database fields, to a requested type. The
 * generic ConvertTo wraps the non-generic one, maps a null result to the caller's default and
 * optionally swallows failures. The non-generic version tries, in order, no conversion, then
 * string parsing, then enum handling, then string formatting, then IConvertible, then a
 * TypeDescriptor converter, and throws InvalidCastException if none applies.
 */
using System.ComponentModel;
using System.Globalization;

namespace System
{
    /// <summary>
    /// 对象扩展：类型转换
    /// </summary>
    public static class ObjectExtension
    {
        /// <summary>
        /// 把值转换为指定的类型。null、DBNull 与空白字符串得到默认值；
        /// 无法转换时，<paramref name="ignoreException"/> 为真则返回默认值，否则抛出异常。
        /// </summary>
        public static T ConvertTo<T>(this object value, T defaultValue = default, bool ignoreException = false)
        {
            try
            {
                var result = ConvertTo(value, typeof(T));
                // A null result, from null, DBNull or blank text, becomes defaultValue, so
                // ConvertTo<int>("  ", 5) returns 5.
                return result == null ? defaultValue : (T)result;
            }
            catch (Exception) when (ignoreException)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 把值转换为指定的类型；null、DBNull 与空白字符串得到 null
        /// </summary>
        public static object ConvertTo(this object value, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (value == null || value is DBNull) return null;
            // A value already of the requested type is returned as the same object, without
            // conversion.
            if (type.IsInstanceOfType(value)) return value;
            // Nullable targets are unwrapped, so "7" converted to int? goes through the int
            // branch.
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value is string text)
            {
                // This comes before the blank check, so converting to string returns whitespace
                // unchanged instead of null.
                if (target == typeof(string)) return text;
                if (string.IsNullOrWhiteSpace(text)) return null;
                text = text.Trim();
                if (target.IsEnum)
                    return Enum.Parse(target, text, true);
                if (target == typeof(bool))
                {
                    // "1" and "0" are accepted besides the forms bool.Parse takes, such as "True"
                    // or "false".
                    if (text == "1") return true;
                    if (text == "0") return false;
                    return bool.Parse(text);
                }
                if (target == typeof(Guid)) return Guid.Parse(text);
                if (target == typeof(TimeSpan)) return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
                // Dates are parsed in the current culture, while numbers use the invariant
                // culture, so "1.5" always means one and a half.
                if (target == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.CurrentCulture);
                if (target.IsPrimitive || target == typeof(decimal))
                    return Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
                var converter = TypeDescriptor.GetConverter(target);
                // A string that no converter here accepts falls through to the general branches
                // below.
                if (converter.CanConvertFrom(typeof(string))) return converter.ConvertFromInvariantString(text);
            }
            if (target.IsEnum)
                return Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target), CultureInfo.InvariantCulture));
            if (value.GetType().IsEnum && (target.IsPrimitive || target == typeof(decimal)))
                return Convert.ChangeType(Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()), CultureInfo.InvariantCulture), target, CultureInfo.InvariantCulture);
            if (target == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
            // Out-of-range values throw here, for example 3000000000L to int raises
            // OverflowException.
            if (value is IConvertible) return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            var typeConverter = TypeDescriptor.GetConverter(target);
            if (typeConverter.CanConvertFrom(value.GetType())) return typeConverter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
            throw new InvalidCastException($"无法把 {value.GetType().FullName} 转换为 {type.FullName}");
        }

        /// <summary>
        /// 值不为 null
        /// </summary>
        public static bool IsNotNull<T>(this T value) => value != null;
    }
}
