/*
 * Records property-level change history when entities are updated. Intercept subscribes to the
 * repository update event. For entity types whose metadata sets @IsEntityLogEnabled, the handler
 * clones the incoming entity and loads the stored version by id before the write. It then hands
 * the comparison to AsyncHelper.InvokeSafe, which saves one EntityLog for each property whose
 * value differs.
 */
using CYVIVO.Common.DataSync;
using CYVIVO.Common.TimeStamp;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Threading;
using CYVIVO.Utils;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace CYVIVO.Common.Domain;
internal class EntityLogInterceptor
{
    public static void Intercept()
    {
        RepositoryDataProvider.Updating += RepositoryDataProvider_Updating;
    }


    private IList<IManagedProperty> GetFieldLabels(Type entityType)
    {
        var result = new List<IManagedProperty>();
        var propertyFields = entityType.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy | BindingFlags.NonPublic);
        foreach (var propertyField in propertyFields)
        {
            if (propertyField.GetValue(null) is IManagedProperty managedProperty)
            {
                if (propertyField.IsDefined(typeof(NonLoggingAttribute)) == true)
                {
                    result.Add(managedProperty);
                }

            }
        }
        return result;
    }

    private static void RepositoryDataProvider_Updating(object sender, EntityCUDEventArgs e)
    {
        var dp = sender as RepositoryDataProvider;
        if (dp.Repository.EntityMeta.GetPropertyOrDefault("@IsEntityLogEnabled", false) == true)
        {
            //复制一份用于后台比较
            var entityCopy = dp.Repository.New();
            // Clones into a fresh instance so the later comparison reads this snapshot rather than
            // e.Entity.
            entityCopy.Clone(e.Entity, CloneOptions.ReadDbRow());
            //对比前一个状态，须在写入前读出旧值
            var oldEntity = dp.Repository.GetById(entityCopy.GetId());

            //将检查记录与新值放在一起，这样可以少开线程
            AsyncHelper.InvokeSafe(() =>
            {
                var entityMeta = CommonModel.Entities.Find(dp.Repository.EntityType);
                foreach (var property in entityCopy.PropertyContainer.GetNonReadOnlyProperties())
                {
                    // Skips references, child lists and view properties. A change to a reference
                    // is logged through its id property instead.
                    if (property is IRefEntityProperty
                        || property is IListProperty
                        || property is IViewProperty)
                    {
                        continue;
                    }
                    // Skips properties declared by DataEntity and by the data-sync and timestamp
                    // extensions, so only the entity's own properties are compared.
                    if (property.DeclareType == typeof(DataEntity))
                    {
                        continue;
                    }
                    if (property.DeclareType == typeof(DataSyncExtension))
                    {
                        continue;
                    }
                    if (property.DeclareType == typeof(TimeStampExtension))
                    {
                        continue;
                    }
                    // For a reference id property, the metadata (label and NonLogging mark) comes
                    // from its reference property, so marking the reference also excludes its id.
                    var findProperty = ((property as IRefIdProperty)?.RefEntityProperty) ?? property;
                    var propertyMeta = entityMeta.Property(findProperty);
                    if (propertyMeta.Attributes.Any(p => p is NonLoggingAttribute))
                    {
                        continue;
                    }
                    var oldValue = oldEntity.GetProperty(property);
                    var newValue = entityCopy.GetProperty(property);
                    // object.Equals handles nulls and boxed values: null against null is no
                    // change, while null against 5 is a change.
                    if (!object.Equals(oldValue, newValue))
                    {
                        //记录一条日志,在线程中检查数据库该数据
                        var entityLog = new EntityLog();
                        entityLog.TypeName = dp.Repository.EntityType.GetQualifiedName();
                        entityLog.PropertyName = property.Name;
                        // Enums are logged by label, so a status change stores both members'
                        // labels rather than their numbers.
                        if (property.PropertyType.IsEnum)
                        {
                            entityLog.OldValue = EnumViewModel.EnumToLabel((Enum)oldValue);
                            entityLog.NewValue = EnumViewModel.EnumToLabel((Enum)newValue);
                        }
                        else
                        {
                            entityLog.OldValue = oldValue?.ToString();
                            entityLog.NewValue = newValue?.ToString();
                        }
                        // The key is converted to double whatever the repository's key type is.
                        entityLog.EntityId = ((Entity)entityCopy).GetId().ConvertTo<double>();
                        // The creator is the current identity, and the time is when this line
                        // runs, not when the update began.
                        entityLog.CreateBy = AppRuntime.IdentityId;
                        entityLog.CreateDate = DateTime.Now;
                        entityLog.PropertyLabel = propertyMeta.Label;
                        RepositoryFactory.Save(entityLog);
                    }
                }
            });
        }
    }
}

/// <summary>
/// 不记录日志特性
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class NonLoggingAttribute : Attribute
{
}
