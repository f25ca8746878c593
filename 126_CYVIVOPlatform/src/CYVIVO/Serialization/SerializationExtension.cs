/*
 * Turns an object graph into UTF-8 JSON bytes and back with one fixed Newtonsoft configuration
 * that writes type names throughout, so the reader rebuilds the original types. Every object-typed
 * property, list item and dictionary value goes through TypedValueConverter, which wraps
 * primitives that plain JSON would read back as long, double or string. Managed properties travel
 * as owner|name and are looked up again on read. The binder writes .NET Framework assembly names.
 * Serialize and Deserialize are the entry points, and both use the static settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Reflection;

namespace CYVIVO.Serialization
{
    /// <summary>
    /// 对象与字节的序列化，类型随数据保存；只用本类的设置，不受应用设置的全局 JSON 默认值影响
    /// </summary>
    public static class SerializationExtension
    {
        /// <summary>
        /// DateParseHandling.None keeps date-shaped strings as strings. A real DateTime in an
        /// object slot still comes back as a DateTime, because TypedValueConverter writes it
        /// together with its type.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.All,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            SerializationBinder = new FrameworkNamesBinder(),
            ContractResolver = new ObjectSlotsResolver(),
            Converters = { new ManagedPropertyConverter() }
        };

        /// <summary>
        /// object 类型的位置（数据门户请求的参数、应答的返回值、字典的值等）：JSON 读回 object 时 int、decimal、float、枚举等成为 long 或 double，
        /// Guid、TimeSpan、char 成为字符串，日期形式的字符串成为 DateTime；这些值（与日期）连同类型写出（{"$type":…,"$value":…}，Newtonsoft 读时按类型还原），字符串不再读成日期
        /// </summary>
        private sealed class ObjectSlotsResolver : DefaultContractResolver
        {
            private static readonly JsonConverter Typed = new TypedValueConverter();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (property.PropertyType == typeof(object)) property.Converter = Typed;
                // 实体未加载的子列表不写出：读入的一方仍为未加载（服务器删除实体时从数据库删除其子实体，客户端读取时经数据门户加载）
                if (typeof(Entity).IsAssignableFrom(member.DeclaringType) && ManagedPropertyRepository.Find(member.DeclaringType, member.Name) is IListProperty list)
                    property.ShouldSerialize = entity => ((Entity)entity).IsListLoaded(list);
                return property;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                var contract = base.CreateContract(objectType);
                // Arrays contribute their item type and dictionaries their value type; any other
                // contract gets typeof(void), which never matches object. A null item type, as a
                // non-generic collection has, counts as object, so each of its elements gets the
                // converter.
                var itemType = contract is JsonArrayContract a ? a.CollectionItemType : contract is JsonDictionaryContract d ? d.DictionaryValueType : typeof(void);
                if ((itemType ?? typeof(object)) == typeof(object)) ((JsonContainerContract)contract).ItemConverter = Typed;
                return contract;
            }
        }

        /// <summary>写出 object 位置上的值：读回时会变类型的基元值连同类型，其余照常</summary>
        private sealed class TypedValueConverter : JsonConverter
        {
            /// <summary>
            /// Write-only. With CanRead false, Newtonsoft reads object slots itself and resolves
            /// the $type/$value wrapper through TypeNameHandling.
            /// </summary>
            public override bool CanRead => false;

            public override bool CanConvert(Type objectType) => true;

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) => throw new NotSupportedException();

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // Non-primitives, and primitives that JSON already reads back unchanged, are
                // written normally. For example, an int 5 in an object slot becomes
                // {"$type":"System.Int32, mscorlib","$value":5}, while a long 5 stays 5.
                if (!(serializer.ContractResolver.ResolveContract(value.GetType()) is JsonPrimitiveContract) || value is string || value is bool || value is long || value is double || value is byte[])
                {
                    serializer.Serialize(writer, value);
                    return;
                }
                serializer.SerializationBinder.BindToName(value.GetType(), out var assemblyName, out var typeName);
                writer.WriteStartObject();
                writer.WritePropertyName("$type");
                // Only the simple assembly name is kept. The full name from BindToName is cut
                // down, so "System.Guid, mscorlib" binds on either runtime.
                writer.WriteValue(typeName + ", " + new AssemblyName(assemblyName).Name);
                writer.WritePropertyName("$value");
                writer.WriteValue(value);
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// 托管属性（预加载选项的 LoadWith、查询条件的属性等）写成拥有者类型与属性名，读时找回注册的同一个属性
        /// </summary>
        private sealed class ManagedPropertyConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(IManagedProperty).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var property = (IManagedProperty)value;
                // Joins the name from TypeHelper.GetKnownTypeName with the property name using
                // '|'. ReadJson splits the string back apart, so the reading side must be able to
                // load that type name with Type.GetType.
                writer.WriteValue(TypeHelper.GetKnownTypeName(property.OwnerType) + "|" + property.Name);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                var name = ((string)reader.Value).Split('|');
                return ManagedPropertyRepository.Find(Type.GetType(name[0], true), name[1]);
            }
        }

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
                // 核心库中没有 TypeForwardedFrom 的类型（如 TimeSpan、DateTimeOffset）在 .NET Framework 中都在 mscorlib
                assemblyName = type.GetCustomAttribute<TypeForwardedFromAttribute>()?.AssemblyFullName ?? (type.Assembly == typeof(object).Assembly ? "mscorlib" : type.Assembly.FullName);
                // A closed generic is written as its definition followed by each argument as
                // [name, assembly], and those names are bound recursively. The array, pointer or
                // by-ref suffix stripped above is then appended again from the original name. For
                // example, List<int>[] gives System.Collections.Generic.List`1[[System.Int32,
                // mscorlib…]][].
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
