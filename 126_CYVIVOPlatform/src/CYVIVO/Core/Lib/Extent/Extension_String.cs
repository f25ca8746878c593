using Newtonsoft.Json;

namespace CYVIVO.Core.Lib.Extent
{
    /// <summary>
    /// 字符串的帮助方法
    /// </summary>
    public static class Extension_String
    {
        /// <summary>
        /// 把 JSON 文本反序列化为对象；空串为 default(T)
        /// </summary>
        public static T ToDeserialize<T>(this string json)
            => string.IsNullOrWhiteSpace(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
    }
}
