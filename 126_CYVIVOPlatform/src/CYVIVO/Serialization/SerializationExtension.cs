using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace CYVIVO.Serialization
{
    /// <summary>
    /// 对象与字节的序列化，类型随数据保存；只用本类的设置，不受应用设置的全局 JSON 默认值影响
    /// </summary>
    public static class SerializationExtension
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static byte[] Serialize(this object value)
        {
            var writer = new StringWriter();
            JsonSerializer.Create(Settings).Serialize(writer, value, typeof(object));
            return Encoding.UTF8.GetBytes(writer.ToString());
        }

        public static object Deserialize(this byte[] bytes)
        {
            using (var reader = new JsonTextReader(new StringReader(Encoding.UTF8.GetString(bytes))))
                return JsonSerializer.Create(Settings).Deserialize(reader);
        }
    }
}
