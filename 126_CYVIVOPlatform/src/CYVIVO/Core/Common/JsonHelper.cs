/*
 * Serialises and deserialises with one shared Newtonsoft settings object that skips reference
 * cycles instead of throwing, and ignores JSON members that have no matching target member.
 */
using System;
using Newtonsoft.Json;

namespace CYVIVO.Core.Common
{
    /// <summary>
    /// JSON 帮助：对象与 JSON 字符串互转（Newtonsoft.Json，忽略循环引用与多余的成员）
    /// </summary>
    public static class JsonHelper
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        /// <summary>对象序列化为 JSON；null 为 "null"</summary>
        public static string ToJsonString(object value) => JsonConvert.SerializeObject(value, Settings);

        /// <summary>JSON 反序列化为 <typeparamref name="T"/>；空串或空白时为 default</summary>
        public static T ToJsonObjectCore<T>(string json)
        {
            // Blank input returns default(T) without calling the parser. For example, "  " gives
            // null for a class and 0 for int.
            if (string.IsNullOrWhiteSpace(json)) return default;
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }
    }
}
