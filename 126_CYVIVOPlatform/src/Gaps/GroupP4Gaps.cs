using System.Collections.Generic;

namespace System
{
    /// <summary>
    /// 通用取值辅助：字典按键取值，没有该键时返回给定的默认值
    /// </summary>
    public static partial class SystemExtension
    {
        /// <summary>键对应的值；字典为 null 或没有该键时返回 defaultValue</summary>
        public static TValue GetValue<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
        {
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
}
