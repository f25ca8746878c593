/*
 * Reads typed values from a non-generic dictionary, converting when the stored type differs.
 */
using System.Collections;

namespace System
{
    /// <summary>
    /// 字典扩展
    /// </summary>
    public static class DictionaryExtension
    {
        /// <summary>
        /// 获取键对应的值，没有时返回默认值
        /// </summary>
        public static T GetValue<T>(this IDictionary dictionary, object key, T defaultValue = default)
        {
            // A missing key or a stored null gives defaultValue.
            if (dictionary == null || !dictionary.Contains(key)) return defaultValue;
            var value = dictionary[key];
            if (value == null) return defaultValue;
            if (value is T typed) return typed;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            // Example: a stored int 5 read as long? converts to long 5; a value that cannot
            // convert throws.
            return (T)Convert.ChangeType(value, type);
        }
    }
}
