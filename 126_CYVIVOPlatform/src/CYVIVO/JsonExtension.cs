using CYVIVO.Core.Common;

namespace CYVIVO
{
    /// <summary>
    /// JSON 序列化的扩展方法（同 JsonHelper）
    /// </summary>
    public static class JsonExtension
    {
        /// <summary>
        /// 序列化为 JSON 字符串
        /// </summary>
        public static string ToJson(this object obj) => JsonHelper.ToJsonString(obj);

        /// <summary>
        /// 从 JSON 字符串反序列化；空串时为默认值
        /// </summary>
        public static T FromJson<T>(this string json) => JsonHelper.ToJsonObjectCore<T>(json);
    }
}
