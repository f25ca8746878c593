using System.Text;
using Newtonsoft.Json;

namespace CYVIVO.Serialization
{
    /// <summary>
    /// 对象与字节的序列化，类型随数据保存
    /// </summary>
    public static class SerializationExtension
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static byte[] Serialize(this object value)
            => Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, typeof(object), Settings));

        public static object Deserialize(this byte[] bytes)
            => JsonConvert.DeserializeObject(Encoding.UTF8.GetString(bytes), Settings);
    }
}
