using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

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
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            SerializationBinder = new FrameworkNamesBinder()
        };

        /// <summary>
        /// 类型名写成 .NET Framework 的程序集名（类型上的 TypeForwardedFrom，如 mscorlib、System）：
        /// .NET 10 的服务器写出的应答 net48 的客户端能读，.NET 10 经同名的门面程序集也能读
        /// </summary>
        private sealed class FrameworkNamesBinder : DefaultSerializationBinder
        {
            public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                var type = serializedType;
                while (type.HasElementType) type = type.GetElementType();
                assemblyName = type.GetCustomAttribute<TypeForwardedFromAttribute>()?.AssemblyFullName ?? type.Assembly.FullName;
                typeName = (type.IsGenericType && !type.IsGenericTypeDefinition
                    ? type.GetGenericTypeDefinition().FullName + "[" + string.Join(",", type.GetGenericArguments().Select(a =>
                    {
                        this.BindToName(a, out var argumentAssembly, out var argumentName);
                        return "[" + argumentName + ", " + argumentAssembly + "]";
                    })) + "]"
                    : type.FullName) + serializedType.FullName.Substring(type.FullName.Length);
            }
        }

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
