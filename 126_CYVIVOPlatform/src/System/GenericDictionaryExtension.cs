/*
 * Looks up a dictionary value without throwing: a missing dictionary, key or entry yields
 * default(TValue).
 */
using System.Collections.Generic;

namespace System
{
    /// <summary>
    /// 泛型字典扩展：dict.GetValue(key) 取键对应的值，没有该键（或键为 null）时为默认值
    /// </summary>
    public static class GenericDictionaryExtension
    {
        /// <summary>键对应的值；字典或键为 null、或没有该键时返回 default</summary>
        public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            // The null key is checked first because TryGetValue on a standard Dictionary throws
            // ArgumentNullException for a null key.
            if (dictionary == null || key == null) return default;
            return dictionary.TryGetValue(key, out var value) ? value : default;
        }
    }
}
