/*
 * Builds the exception thrown when an entity can't be found by its key. The type-and-key
 * constructor composes the message from a display name and the key, and keeps both on the
 * exception. The message-only constructor leaves EntityType and EntityId null.
 */
using System;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 按主键找不到实体：消息里写出实体类型（有 [Label] 时用其标签）与主键
    /// </summary>
    [Serializable]
    public class EntityNotFoundException : PlatformException
    {
        /// <summary>
        /// 找不到类型为 <paramref name="entityType"/>、主键为 <paramref name="id"/> 的实体
        /// </summary>
        public EntityNotFoundException(Type entityType, object id)
            : base(BuildMessage(entityType, id))
        {
            // Kept as given, so EntityType or EntityId can be null when the caller passed null.
            this.EntityType = entityType;
            this.EntityId = id;
        }

        /// <summary>
        /// 找不到实体，附上自定义消息
        /// </summary>
        public EntityNotFoundException(string message) : base(message) { }

        /// <summary>找不到的实体类型</summary>
        public Type EntityType { get; }

        /// <summary>找不到的主键</summary>
        public object EntityId { get; }

        protected EntityNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        private static string BuildMessage(Type entityType, object id)
        {
            // A null type falls back to the generic word for entity, and a null key prints as the
            // text null, so building the message never fails on missing input.
            var name = entityType == null ? "实体" : DisplayName(entityType);
            return "找不到{0}（Id = {1}）".L10nFormat(name, id ?? "null");
        }

        private static string DisplayName(Type type)
        {
            foreach (var attribute in type.GetCustomAttributes(true))
            {
                // [Label("...")] / [DisplayName("...")] 的第一个字符串属性
                var at = attribute.GetType();
                // Attributes are matched by simple type name only, so any class named
                // LabelAttribute or DisplayNameAttribute counts, whatever its namespace. The first
                // one with a non-empty Label, DisplayName or Text string wins; if none has one,
                // the CLR type name is used.
                if (at.Name != "LabelAttribute" && at.Name != "DisplayNameAttribute") continue;
                var p = at.GetProperty("Label") ?? at.GetProperty("DisplayName") ?? at.GetProperty("Text");
                if (p?.GetValue(attribute) is string s && s.Length > 0) return s.L10N();
            }
            return type.Name;
        }
    }
}
