/*
 * Compares two instances of one entity and saves one EntityLog for each property whose value
 * differs. Every non-read-only property of newEntity is first filtered: reference entities, lists,
 * view properties, properties declared on DataEntity, and properties whose metadata carries
 * NonLoggingAttribute are skipped. Old and new values are then compared with object.Equals, and
 * enums are recorded by their label. All logs are collected in one list and saved with a single
 * Save call at the end.
 */
using System;
using System.Linq;
using CYVIVO.Common.Domain;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Utils;

namespace CYVIVO.Utilities
{
    /// <summary>
    /// 实体修改记录：比较同一实体改前改后两份数据，每个改变的属性写一条修改记录（EntityLog）
    /// </summary>
    public static class EntityLogHelper
    {
        /// <summary>
        /// 记录 newEntity 相对 oldEntity（数据库中的旧值）的修改。
        /// 引用实体、列表、视图属性、DataEntity 的公共字段与标记 NonLogging 的属性不记录；枚举记其标签。
        /// </summary>
        public static void CreateEntityLog(Type entityType, Entity newEntity, Entity oldEntity)
        {
            // Any null argument ends the call quietly and writes no log.
            if (entityType == null || newEntity == null || oldEntity == null) return;
            var entityMeta = CommonModel.Entities.Find(entityType);
            var logs = new EntityList<EntityLog>();
            foreach (var property in newEntity.PropertyContainer.GetNonReadOnlyProperties())
            {
                if (property is IRefEntityProperty || property is IListProperty || property is IViewProperty) continue;
                if (property.DeclareType == typeof(DataEntity)) continue;
                // For a reference id property, the metadata lookup uses its reference entity
                // property. A NonLogging attribute or label placed on that entity property
                // therefore also covers the id.
                var findProperty = ((property as IRefIdProperty)?.RefEntityProperty) ?? property;
                var propertyMeta = entityMeta?.Property(findProperty);
                // If the entity or property metadata is not found, the property is still logged,
                // with a null PropertyLabel.
                if (propertyMeta != null && propertyMeta.Attributes.Any(p => p is NonLoggingAttribute)) continue;

                var oldValue = oldEntity.GetProperty(property);
                var newValue = newEntity.GetProperty(property);
                // object.Equals compares the boxed values and treats two nulls as equal, so an int
                // that stays 5 yields no log while null to 5 does.
                if (object.Equals(oldValue, newValue)) continue;

                var entityLog = new EntityLog();
                entityLog.TypeName = entityType.GetQualifiedName();
                entityLog.PropertyName = property.Name;
                if (property.PropertyType.IsEnum)
                {
                    // Enum values are stored as their display label rather than their name or
                    // number.
                    entityLog.OldValue = EnumViewModel.EnumToLabel((Enum)oldValue);
                    entityLog.NewValue = EnumViewModel.EnumToLabel((Enum)newValue);
                }
                else
                {
                    entityLog.OldValue = oldValue?.ToString();
                    entityLog.NewValue = newValue?.ToString();
                }
                // The id is read from newEntity and converted to double to fit EntityLog.EntityId.
                entityLog.EntityId = newEntity.GetId().ConvertTo<double>();
                entityLog.CreateBy = AppRuntime.IdentityId;
                entityLog.CreateDate = DateTime.Now;
                entityLog.PropertyLabel = propertyMeta?.Label;
                logs.Add(entityLog);
            }
            // Save is skipped when no property changed.
            if (logs.Count > 0) RepositoryFactory.Save(logs);
        }
    }
}
