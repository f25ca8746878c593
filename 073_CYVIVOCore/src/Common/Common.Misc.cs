using System;

namespace CYVIVO.Core.Common
{
    /// <summary>
    /// JSON 字符串的扩展方法（json.ToJsonObjectCore&lt;T&gt;()，同 JsonHelper.ToJsonObjectCore）
    /// </summary>
    public static class MiscJsonStringExtension
    {
        /// <summary>
        /// JSON 反序列化为 <typeparamref name="T"/>；空串或空白时为 default。
        /// </summary>
        public static T ToJsonObjectCore<T>(this string json)
        {
            return JsonHelper.ToJsonObjectCore<T>(json);
        }
    }
}
