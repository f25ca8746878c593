/*
 * Provides extension methods for JSON conversion through Newtonsoft.Json: any object to a JSON
 * string, and a JSON string back to a typed object. It also turns an object into its ToString
 * text.
 */
using Newtonsoft.Json;

namespace CYVIVO.ReportServerCore.Extensions
{
    public static class Extension
    {
        /// <summary>
        /// 对象转Json字符串
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static string ToJsonString(this object json)
        {
            return JsonConvert.SerializeObject(json);
        }

        /// <summary>
        /// Json字符转对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <returns></returns>
        public static T ToJsonObject<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string ToSafeString(this object obj)
        {
            // A null object yields null rather than an empty string, so callers still need to
            // check the result.
            if (obj == null)
            {
                return null;
            }
            return obj.ToString();
        }
    }
}
