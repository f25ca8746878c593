/*
 * Two attributes, each repeatable on a class, that pair configuration types with entity types:
 * ConfigForEntityAttribute records an entity type, and EntityWithConfigAttribute records a
 * configuration type with an optional name and description.
 */
using System;

namespace CYVIVO.Common.Configs
{
    /// <summary>
    /// 关联实体配置
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ConfigForEntityAttribute : Attribute
    {
        public Type EntityType { get; set; }

        public ConfigForEntityAttribute(Type entityType)
        {
            EntityType = entityType;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class EntityWithConfigAttribute : Attribute
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public Type ConfigType { get; set; }
        /// <summary>
        /// Name and Description stay null with this constructor.
        /// </summary>
        public EntityWithConfigAttribute(Type configType)
        {
            ConfigType = configType;
        }
        public EntityWithConfigAttribute(Type configType, string name, string description)
        {
            ConfigType = configType;
            Name = name;
            Description = description;
        }
    }
}
