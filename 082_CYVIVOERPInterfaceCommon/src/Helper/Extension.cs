/*
 * Extension methods for JSON conversion through Newtonsoft.Json and for null-tolerant string
 * conversion.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYVIVO.ERPInterface.Common.Helper
{
    public static class Extension
    {        
        /// <summary>
        /// 对象序列化(有格式)
        /// </summary>
        /// <param name="json">Json对象</param>
        /// <returns>Json字符串</returns>
        public static string ToJsonString(this object json)
        {
            // Starts from the settings that the global JsonConvert.DefaultSettings factory
            // returns, then forces default values to be written and the output to be indented.
            JsonSerializerSettings jSetting = JsonConvert.DefaultSettings();
            jSetting.DefaultValueHandling = DefaultValueHandling.Include;
            jSetting.Formatting = Formatting.Indented;
            return JsonConvert.SerializeObject(json, jSetting);
        }

        /// <summary>
        /// Json字符串反序列化对象
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static T ToJsonObject<T>(this string json)
        {
            // Uses JsonConvert's default deserialization, not the settings applied in
            // ToJsonString.
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// 将指定的对象安全地转换为字符串
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>The object type.</returns>
        public static string ToSafeString(this object obj)
        {
            if (obj == null)
            {
                // Null stays null instead of becoming an empty string, so callers must still check
                // the result.
                return null;
            }

            return obj.ToString();
        }
    }
}
