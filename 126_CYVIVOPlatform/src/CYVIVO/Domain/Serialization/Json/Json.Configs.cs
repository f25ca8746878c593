/*
 * Serializes entities and entity lists to JSON and reads them back. Each entity becomes an object
 * keyed by its registered managed property names, with optional "$type" and "$status" entries.
 * DomainJsonSerializerSettings adds three switches on top of the Newtonsoft settings: how
 * reference entities are written, and whether persistence status and read-only properties are
 * written. DomainJsonConvert builds a serializer from these settings and attaches a
 * DomainJsonConverter when one is not already present. During a write, the converter's recursive
 * calls share two thread-static fields: a set of entities already written and a reference depth
 * counter. The outermost WriteJson creates and clears that set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CYVIVO.Domain.Serialization.Json
{
    /// <summary>
    /// 序列化实体时，引用实体（RefEntity 属性）的写法
    /// </summary>
    public enum ReferenceListHandling
    {
        /// <summary>已加载的引用实体完整写出</summary>
        Object = 0,
        /// <summary>只写引用的 Id，不写引用实体</summary>
        OnlyId = 1,
        /// <summary>已加载的引用实体写出一层，它自己的引用只写 Id</summary>
        Single = 2,
        /// <summary>同一实体第一次出现时完整写出，之后只写 Id</summary>
        KeepFirstReferenced = 3,
    }

    /// <summary>
    /// 某类附加属性（持久化状态、只读属性）的处理方式
    /// </summary>
    public enum IgnorePropertyHandling
    {
        /// <summary>写出，读入时也使用</summary>
        None = 0,
        /// <summary>不写出；读入时若存在仍使用</summary>
        Remove = 1,
        /// <summary>既不写出也不读入</summary>
        All = 2,
    }

    /// <summary>
    /// 实体 JSON 序列化设置
    /// </summary>
    public class DomainJsonSerializerSettings : JsonSerializerSettings
    {
        /// <summary>
        /// Shared process-wide instance. The converter falls back to it when it has no settings of
        /// its own, and CreateSerializer uses it when the caller passes null.
        /// </summary>
        private static DomainJsonSerializerSettings _default = new DomainJsonSerializerSettings();

        /// <summary>
        /// 未指定设置时使用的设置
        /// </summary>
        public static DomainJsonSerializerSettings Default
        {
            get { return _default; }
            // Assigning null installs a fresh instance, so Default is never null.
            set { _default = value ?? new DomainJsonSerializerSettings(); }
        }

        /// <summary>
        /// The three enum properties start at 0, which means Object, None and None.
        /// </summary>
        public DomainJsonSerializerSettings()
        {
        }

        /// <summary>
        /// 以 <paramref name="defaults"/> 给出的设置为起点（如 JsonConvert.DefaultSettings）；为空时用默认设置
        /// </summary>
        public DomainJsonSerializerSettings(Func<JsonSerializerSettings> defaults)
            : base(defaults?.Invoke() ?? new JsonSerializerSettings())
        {
        }

        /// <summary>
        /// 复制 <paramref name="original"/> 的设置
        /// </summary>
        public DomainJsonSerializerSettings(JsonSerializerSettings original)
            : base(original ?? new JsonSerializerSettings())
        {
            // Only a DomainJsonSerializerSettings source carries the three domain switches. For
            // any other source they stay at their zero defaults.
            var domain = original as DomainJsonSerializerSettings;
            if (domain != null)
            {
                ReferenceListHandling = domain.ReferenceListHandling;
                PersistenceStatusHandling = domain.PersistenceStatusHandling;
                ReadOnlyPropertyHandling = domain.ReadOnlyPropertyHandling;
            }
        }

        /// <summary>引用实体的写法</summary>
        public ReferenceListHandling ReferenceListHandling { get; set; }

        /// <summary>实体持久化状态的处理</summary>
        public IgnorePropertyHandling PersistenceStatusHandling { get; set; }

        /// <summary>只读（计算）属性的处理；只读属性从不读入</summary>
        public IgnorePropertyHandling ReadOnlyPropertyHandling { get; set; }
    }

    /// <summary>
    /// 实体与实体列表的 JSON 转换：实体写为它的托管属性的值（属性名为键），子列表已加载时一并写出。
    /// </summary>
    public class DomainJsonConverter : JsonConverter
    {
        /// <summary>
        /// Reserved keys. ReadEntity skips them before it matches names against entity properties.
        /// </summary>
        internal const string TypeKey = "$type";
        internal const string StatusKey = "$status";

        /// <summary>
        /// When this is null, Settings reads DomainJsonSerializerSettings.Default on every call, so
        /// later changes to Default take effect.
        /// </summary>
        private readonly DomainJsonSerializerSettings _settings;

        /// <summary>
        /// Entities on the current write path, and under KeepFirstReferenced every entity written
        /// so far. It is thread-static, so serializations on other threads keep separate sets.
        /// </summary>
        [ThreadStatic]
        private static HashSet<Entity> _written;
        /// <summary>
        /// Counts how many reference levels deep the writer is. Single mode uses it to stop at the
        /// first level.
        /// </summary>
        [ThreadStatic]
        private static int _refDepth;

        public DomainJsonConverter() : this(null)
        {
        }

        public DomainJsonConverter(DomainJsonSerializerSettings settings)
        {
            _settings = settings;
        }

        private DomainJsonSerializerSettings Settings
        {
            get { return _settings ?? DomainJsonSerializerSettings.Default; }
        }

        /// <summary>
        /// Accepts Entity, EntityList and any of their subclasses.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return typeof(Entity).IsAssignableFrom(objectType) || typeof(EntityList).IsAssignableFrom(objectType);
        }

        #region 写

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            // A nested WriteJson, for example one reached through serializer.Serialize on a
            // list-valued property, sees a non-null set and reuses it instead of starting over.
            var outer = _written == null;
            if (outer) _written = new HashSet<Entity>();
            try
            {
                var list = value as EntityList;
                if (list != null) WriteList(writer, list, serializer);
                else WriteEntity(writer, (Entity)value, serializer);
            }
            finally
            {
                // Reset happens in finally, so after an exception the next serialization on this
                // thread starts with an empty set.
                if (outer) _written = null;
            }
        }

        /// <summary>
        /// Null items are written as JSON null. Each item is written with list.EntityType as its
        /// declared type, so subclass items can get "$type".
        /// </summary>
        private void WriteList(JsonWriter writer, EntityList list, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            foreach (Entity item in list)
            {
                if (item == null) writer.WriteNull();
                else WriteEntity(writer, item, serializer, list.EntityType);
            }
            writer.WriteEndArray();
        }

        private void WriteEntity(JsonWriter writer, Entity entity, JsonSerializer serializer, Type declaredType = null)
        {
            var settings = Settings;
            // The entity is recorded before its properties are written, so a reference that leads
            // back to it is detected as a loop.
            _written.Add(entity);
            writer.WriteStartObject();
            // 类型在声明类型（抽象或不同的基类）之外无法还原时也写出类型名
            var runtimeType = entity.GetType();
            // Example: with TypeNameHandling.Auto, a list declared for Animal holding a Dog writes
            // "$type". With None, "$type" is written only when Animal is abstract.
            if (serializer.TypeNameHandling == TypeNameHandling.Objects || serializer.TypeNameHandling == TypeNameHandling.All
                || (declaredType != null && declaredType != runtimeType
                    && (declaredType.IsAbstract || serializer.TypeNameHandling == TypeNameHandling.Auto)))
            {
                writer.WritePropertyName(TypeKey);
                writer.WriteValue(entity.GetType().GetQualifiedName());
            }
            // Status is written only under None. Remove and All both leave it out.
            if (settings.PersistenceStatusHandling == IgnorePropertyHandling.None)
            {
                writer.WritePropertyName(StatusKey);
                writer.WriteValue(entity.PersistenceStatus.ToString());
            }
            // The flag test matches both Ignore and IgnoreAndPopulate.
            var ignoreDefault = (serializer.DefaultValueHandling & DefaultValueHandling.Ignore) == DefaultValueHandling.Ignore;
            foreach (var property in entity.GetRegisteredProperties())
            {
                var listProperty = property as IListProperty;
                if (listProperty != null)
                {
                    // Only child lists that are already loaded are written. An unloaded list is
                    // left out entirely, not written as null or as an empty array.
                    if (!entity.IsListLoaded(listProperty)) continue;
                    var children = entity.GetList(listProperty);
                    if (children == null) continue;
                    writer.WritePropertyName(property.Name);
                    WriteList(writer, children, serializer);
                    continue;
                }

                var refProperty = property as IRefEntityProperty;
                if (refProperty != null)
                {
                    // Under OnlyId no reference object is written. An unloaded reference is also
                    // skipped in every mode.
                    if (settings.ReferenceListHandling == ReferenceListHandling.OnlyId || !entity.IsRefLoaded(refProperty)) continue;
                    var refEntity = entity.GetRefEntity(refProperty);
                    if (refEntity == null) continue;
                    // A hit means the reference is on the current path, which is a loop. Under
                    // KeepFirstReferenced it can also mean the entity was written anywhere earlier
                    // in this serialization.
                    if (_written.Contains(refEntity))
                    {
                        // 循环引用或（KeepFirstReferenced 时）已写过：Id 已由引用 Id 属性写出
                        if (settings.ReferenceListHandling == ReferenceListHandling.KeepFirstReferenced
                            || serializer.ReferenceLoopHandling == ReferenceLoopHandling.Ignore) continue;
                        // With the Serialize loop setting, neither branch applies and the entity
                        // is written again, nested.
                        if (serializer.ReferenceLoopHandling == ReferenceLoopHandling.Error)
                            throw new JsonSerializationException("实体 " + refEntity.GetType().Name + " 存在循环引用。");
                    }
                    // Example under Single: for Order→Customer→Region, Customer is written and
                    // Region is skipped. Child lists do not raise _refDepth, so references inside
                    // top-level child items are still written.
                    if (settings.ReferenceListHandling == ReferenceListHandling.Single && _refDepth > 0) continue;
                    writer.WritePropertyName(property.Name);
                    _refDepth++;
                    try
                    {
                        WriteEntity(writer, refEntity, serializer, property.PropertyType);
                    }
                    finally
                    {
                        _refDepth--;
                        // Outside KeepFirstReferenced, the reference is removed after it is
                        // written. The same entity referenced again from elsewhere is then written
                        // in full again, and only loops along the current path are caught.
                        if (settings.ReferenceListHandling != ReferenceListHandling.KeepFirstReferenced) _written.Remove(refEntity);
                    }
                    continue;
                }

                // Read-only properties are written only under None.
                if (property.IsReadOnly && settings.ReadOnlyPropertyHandling != IgnorePropertyHandling.None) continue;

                object value;
                try
                {
                    value = entity.GetProperty(property);
                }
                catch (Exception) when (property.IsReadOnly)
                {
                    // 计算属性在当前数据下无法求值时不写出
                    continue;
                }
                if (ignoreDefault && IsDefault(value, property)) continue;
                if (value == null && serializer.NullValueHandling == NullValueHandling.Ignore) continue;
                writer.WritePropertyName(property.Name);
                // An entity held in a plain property is written inline with the same _written set
                // and no depth change. Every other value, including an EntityList, goes through
                // the serializer, which routes lists back into this converter.
                var childEntity = value as Entity;
                if (childEntity != null) WriteEntity(writer, childEntity, serializer, property.PropertyType);
                else serializer.Serialize(writer, value);
            }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Null always counts as default. Example: an int property with a null DefaultValue is
        /// compared to Activator's 0, so a value of 0 is skipped. A nullable int with a null
        /// default is never treated as default when it holds a value.
        /// </summary>
        private static bool IsDefault(object value, IManagedProperty property)
        {
            if (value == null) return true;
            var defaultValue = property.DefaultValue;
            if (defaultValue == null && property.PropertyType.IsValueType)
            {
                var t = Nullable.GetUnderlyingType(property.PropertyType);
                if (t != null) return false;
                defaultValue = Activator.CreateInstance(property.PropertyType);
            }
            return Equals(value, defaultValue);
        }

        #endregion

        #region 读

        /// <summary>
        /// The whole token is loaded first, so "$type" can be read wherever it appears among the
        /// properties.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var token = JToken.Load(reader);
            return ReadToken(token, objectType, serializer);
        }

        private object ReadToken(JToken token, Type objectType, JsonSerializer serializer)
        {
            // JSON null or undefined gives null. List types require an array; every other type
            // requires an object, or an exception is thrown.
            if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined) return null;
            if (typeof(EntityList).IsAssignableFrom(objectType)) return ReadList(token, objectType, serializer);
            var jo = token as JObject;
            if (jo == null) throw new JsonSerializationException("无法把 " + token.Type + " 读为实体 " + objectType.Name + "。");
            return ReadEntity(jo, objectType, serializer);
        }

        private EntityList ReadList(JToken token, Type listType, JsonSerializer serializer)
        {
            var array = token as JArray;
            if (array == null) throw new JsonSerializationException("无法把 " + token.Type + " 读为实体列表 " + listType.Name + "。");
            // A concrete list type is required. The nonPublic flag lets CreateInstance use a
            // non-public parameterless constructor.
            if (listType.IsAbstract || listType == typeof(EntityList))
                throw new JsonSerializationException("无法创建抽象的实体列表类型 " + listType.Name + "。");
            var list = (EntityList)Activator.CreateInstance(listType, true);
            foreach (var item in array)
            {
                // Items are read against the list's EntityType. Null results are dropped, so the
                // list can be shorter than the array.
                var entity = ReadToken(item, list.EntityType, serializer) as Entity;
                if (entity != null) list.Add(entity);
            }
            return list;
        }

        private Entity ReadEntity(JObject jo, Type objectType, JsonSerializer serializer)
        {
            var settings = Settings;
            var type = objectType;
            // "$type" is resolved by Type.GetType first, then by scanning loaded assemblies. A
            // name that cannot be resolved, or that names a type not assignable to objectType, is
            // ignored and the declared type is used.
            var typeName = jo.Value<string>(TypeKey);
            if (typeName != null)
            {
                var named = Type.GetType(typeName, false) ?? FindType(typeName);
                if (named != null && objectType.IsAssignableFrom(named)) type = named;
            }
            if (type.IsAbstract)
                throw new JsonSerializationException("无法创建抽象的实体类型 " + type.Name + "（JSON 中没有具体类型）。");

            var entity = (Entity)Activator.CreateInstance(type, true);
            var properties = entity.GetRegisteredProperties();
            foreach (var jp in jo.Properties())
            {
                if (jp.Name == TypeKey || jp.Name == StatusKey) continue;
                // An exact name match wins over a case-insensitive one. Names matching no
                // registered property are ignored.
                var property = properties.FirstOrDefault(p => p.Name == jp.Name)
                    ?? properties.FirstOrDefault(p => string.Equals(p.Name, jp.Name, StringComparison.OrdinalIgnoreCase));
                if (property == null || property.IsReadOnly) continue;

                var listProperty = property as IListProperty;
                if (listProperty != null)
                {
                    // An abstract list property type is replaced by EntityList<ItemType>, so
                    // ReadList can instantiate it.
                    var listType = property.PropertyType.IsAbstract
                        ? typeof(EntityList<>).MakeGenericType(listProperty.ItemType)
                        : property.PropertyType;
                    entity.LoadProperty(property, ReadToken(jp.Value, listType, serializer));
                    continue;
                }
                if (property is IRefEntityProperty)
                {
                    entity.LoadProperty(property, ReadToken(jp.Value, property.PropertyType, serializer));
                    continue;
                }

                object value;
                // JSON null becomes null directly. Non-entity values go through ToObject with the
                // same serializer, so its converters and settings apply.
                if (typeof(Entity).IsAssignableFrom(property.PropertyType)) value = ReadToken(jp.Value, property.PropertyType, serializer);
                else value = jp.Value.Type == JTokenType.Null ? null : jp.Value.ToObject(property.PropertyType, serializer);
                entity.LoadProperty(property, value);
            }

            // Status is read last and ignored under All. Enum.TryParse accepts a member name such
            // as "Deleted" or a numeric string; an unparseable value leaves the status unchanged.
            var status = jo.Value<string>(StatusKey);
            PersistenceStatus persistenceStatus;
            if (status != null && settings.PersistenceStatusHandling != IgnorePropertyHandling.All
                && Enum.TryParse(status, out persistenceStatus))
            {
                entity.PersistenceStatus = persistenceStatus;
            }
            return entity;
        }

        /// <summary>
        /// Fallback for names that Type.GetType cannot resolve, since it looks only in the calling
        /// assembly and the core library when no assembly is named. The first assembly in load
        /// order that has the type wins.
        /// </summary>
        private static Type FindType(string typeName)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(typeName, false);
                if (t != null) return t;
            }
            return null;
        }

        #endregion
    }

    /// <summary>
    /// 实体的 JSON 序列化与反序列化（实体的托管属性经 <see cref="DomainJsonConverter"/> 读写）
    /// </summary>
    public static class DomainJsonConvert
    {
        /// <summary>
        /// A null argument means Default. A DomainJsonConverter already in the settings' converters
        /// is kept, so its own settings win over the ones passed here.
        /// </summary>
        private static JsonSerializer CreateSerializer(DomainJsonSerializerSettings settings)
        {
            settings = settings ?? DomainJsonSerializerSettings.Default;
            var serializer = JsonSerializer.Create(settings);
            if (!serializer.Converters.OfType<DomainJsonConverter>().Any())
            {
                serializer.Converters.Add(new DomainJsonConverter(settings));
            }
            return serializer;
        }

        /// <summary>
        /// 序列化为 JSON
        /// </summary>
        public static string SerializeObject(object value, DomainJsonSerializerSettings settings = null)
        {
            var serializer = CreateSerializer(settings);
            // InvariantCulture keeps number and date text independent of the thread's culture.
            using (var sw = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            {
                using (var jw = new JsonTextWriter(sw))
                {
                    jw.Formatting = serializer.Formatting;
                    // The runtime type is passed as the root type; for a null value it is null.
                    // The writer's formatting is copied from the serializer.
                    serializer.Serialize(jw, value, value?.GetType());
                }
                return sw.ToString();
            }
        }

        /// <summary>
        /// 从 JSON 读出 <typeparamref name="T"/>
        /// </summary>
        public static T DeserializeObject<T>(string value, DomainJsonSerializerSettings settings = null)
        {
            // The generic form never marks results as saved.
            return (T)DeserializeObject(value, typeof(T), settings, false);
        }

        /// <summary>
        /// 从 JSON 读出 <paramref name="type"/> 类型的对象；<paramref name="markSaved"/> 为 true 时，读出的实体（含子列表）标记为已保存
        /// </summary>
        public static object DeserializeObject(string value, Type type, DomainJsonSerializerSettings settings = null, bool markSaved = false)
        {
            // A null string throws at once, before any serializer is built.
            if (value == null) throw new ArgumentNullException(nameof(value));
            var serializer = CreateSerializer(settings);
            object result;
            using (var sr = new StringReader(value))
            using (var jr = new JsonTextReader(sr))
            {
                result = serializer.Deserialize(jr, type);
            }
            // MarkSaved runs after deserialization, on a root that is an entity or a list; any
            // other result is left untouched.
            if (markSaved)
            {
                (result as Entity)?.MarkSaved();
                (result as EntityList)?.MarkSaved();
            }
            return result;
        }
    }
}
