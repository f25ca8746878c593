/*
 * Query criteria that lists global configs, filtered by a name substring and paged in memory, and
 * fills each config with its stored value. Fetch loads all configs, counts the filtered set for
 * the total, and takes the requested page. UpdateConfigValue then deserializes each stored value,
 * or falls back to a new instance of the value type.
 */
namespace CYVIVO.Common.Configs.Global
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CYVIVO.Domain;
    using CYVIVO.Domain.Serialization.Json;
    using ManagedProperty;
    using CYVIVO.ObjectModel;
    using System.Linq.Expressions;
    using CYVIVO.Services;
    using CYVIVO.Domain.Validation;

    [Serializable]
    [QueryEntity]
    [DisplayMember("Name")]
    [Label("全局配置项")]
    public class GlobalConfigCriteria : Criteria
    {
        #region Property

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<GlobalConfigCriteria>.Register(e => e.Name);

        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        #endregion Property

        #region Fetch

        protected override EntityList Fetch()
        {
            var configs = new EntityList<GlobalConfig>();

            IEnumerable<GlobalConfig> query = RF.GetAll<GlobalConfig>();

            if (Name.IsNotEmpty())
            {
                // Matching runs in memory over the loaded configs; a config with an empty Name
                // never matches a non-empty filter.
                query = query.Where(p => p.Name.IsNotEmpty() && p.Name.Contains(Name));
            }

            // The total is taken before paging, so it counts every match and not just the page.
            configs.SetTotalCount(query.Count());

            if (this.PagingInfo != null)
            {
                // PageNumber starts at 1: page 3 with size 20 skips 40 and takes 20.
                query = query.Skip((PagingInfo.PageNumber - 1) * PagingInfo.PageSize).Take(PagingInfo.PageSize);
            }

            configs.AddRange(query);

            UpdateConfigValue(configs);

            // Called after UpdateConfigValue, so the values it assigns are part of what gets
            // marked saved.
            configs.MarkSaved();

            return configs;
        }

        private static void UpdateConfigValue(EntityList<GlobalConfig> list)
        {
            foreach (var item in list)
            {
                if (item == null)
                    continue;

                // Category configs keep their value as loaded and get no ModuleType.
                if (item.Config is IGlobalCategoryConfig)
                    continue;

                var oldConfig = AppRuntime.Service.Resolve<ConfigController>().GetValue(item.Config.GetType().GetQualifiedName(), "G", null);

                if (oldConfig.IsNotEmpty())
                {
                    try
                    {
                        // A stored value that fails to deserialize is ignored and leaves
                        // ConfigValue as it was; if that is null, the next step creates a new
                        // instance of ValueType.
                        item.ConfigValue = DomainJsonConvert.DeserializeObject(oldConfig, item.ValueType, ConfigValueSerializerSettings.Settings, true) as ConfigValue;
                    }
                    catch
                    {
                    }
                }

                if (item.ConfigValue == null)
                {
                    item.ConfigValue = Activator.CreateInstance(item.ValueType) as ConfigValue;
                }

                item.ModuleType = item.ValueType?.FullName;
            }
        }

        #endregion Fetch
    }
}
