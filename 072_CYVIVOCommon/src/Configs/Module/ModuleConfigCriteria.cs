/*
 * Query criteria that filter the module configuration items in memory and attach each item's
 * stored value. Fetch returns an empty list when the module may not be shown and no entity type
 * was given. Otherwise it loads all ModuleConfig items through RF and narrows them by entity type,
 * name and domain name. It records the total before paging, then fills each remaining item's
 * ConfigValue through UpdateConfigValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Security;
using CYVIVO.Domain.Serialization.Json;


namespace CYVIVO.Common.Configs.Module
{
    /// <summary>
    /// 模块配置项查询条件对象
    /// </summary>
    [Serializable]
    [QueryEntity]
    [DisplayMember("Name")]
    [Label("模块配置项")]
    public class ModuleConfigCriteria : Criteria
    {
        /// <summary>
        /// 名称 属性字段
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<ModuleConfigCriteria>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        /// <summary>
        /// 域名名称 属性字段
        /// </summary>
        [Label("实体名称")]
        public static readonly Property<string> DomainNameProperty = P<ModuleConfigCriteria>.Register(e => e.DomainName);
        /// <summary>
        /// 域名名称
        /// </summary>
        public string DomainName
        {
            get { return GetProperty(DomainNameProperty); }
            set { SetProperty(DomainNameProperty, value); }
        }
        /// <summary>
        /// 实体类型 属性字段
        /// </summary>
        [Label("实体类型")]
        public static readonly Property<string> EntityTypeProperty = P<ModuleConfigCriteria>.Register(e => e.EntityType);
        /// <summary>
        /// 实体类型
        /// </summary>
        public string EntityType
        {
            get { return GetProperty(EntityTypeProperty); }
            set { SetProperty(EntityTypeProperty, value); }
        }
     
        protected override EntityList Fetch()
        {
            var list = new EntityList<ModuleConfig>();
            // A caller-supplied entity type skips the module permission check, so entity-specific
            // lookups still return items without the module's show permission.
            if (!PermissionService.CanShowModule(typeof(ModuleConfig).GetQualifiedName()) && EntityType.IsNullOrEmpty())
            {
                return list;
            }

            IEnumerable<ModuleConfig> s = RF.GetAll<ModuleConfig>();
            if (EntityType.IsNotEmpty())
            {
                // Matches an EntityType equal to the filter, or one containing the filter followed
                // by a comma. For filter X, "X" and "X,Y" match, but "Y,X" does not.
                s = s.Where(p => p.EntityType == EntityType || p.EntityType?.Contains(EntityType + ",") == true);
            }
            if (Name.IsNotEmpty())
            {
                s = s.Where(p => p.Name.IsNotEmpty() && p.Name.Contains(Name));
            }
            if (DomainName.IsNotEmpty())
            {
                s = s.Where(p => p.DomainName.IsNotEmpty() && p.DomainName.Contains(DomainName));
            }

            // The total is counted before Skip/Take, so it reflects every match and not just the
            // current page.
            list.SetTotalCount(s.Count());
            if (this.PagingInfo != null)
            {
                // PageNumber is 1-based: page 3 with size 20 skips 40 items and takes the next 20.
                s = s.Skip((this.PagingInfo.PageNumber - 1) * this.PagingInfo.PageSize).Take(this.PagingInfo.PageSize);
            }
            list.AddRange(s);
            UpdateConfigValue(list);

            list.MarkSaved();
            return list;
        }

        /// <summary>
        /// 读取配置项的值
        /// </summary>
        private static void UpdateConfigValue(EntityList<ModuleConfig> list)
        {
            // Each IModuleConfig item's stored text is read from ConfigController. The key is the
            // config type's qualified name plus the item's entity type, under the default
            // category. The text is then deserialized into the item's ValueType.
            foreach (var item in list)
            {
                if (item != null && item.Config is IModuleConfig)
                {
                    var value = AppRuntime.Service.Resolve<ConfigController>().GetValue(item.Config.GetType().GetQualifiedName(), item.EntityType, DefaultCategory.Default);
                    if (value.IsNotEmpty())
                    {
                        // If deserialization throws, the exception is discarded and ConfigValue
                        // keeps whatever it held before.
                        try
                        {
                            item.ConfigValue = DomainJsonConvert.DeserializeObject(value, item.ValueType, ConfigValueSerializerSettings.Settings, true) as ConfigValue;
                        }
                        catch
                        {
                        }
                    }
                    // Guarantees a ConfigValue for IModuleConfig items. When nothing was stored or
                    // nothing was assigned, a new instance of ValueType is created with its
                    // parameterless constructor.
                    if (item.ConfigValue == null)
                    {
                        item.ConfigValue = Activator.CreateInstance(item.ValueType) as ConfigValue;
                    }

                    //设置实际值类型
                    item.ModuleType = item.ValueType?.FullName;
                }
            }
        }

    }
}
