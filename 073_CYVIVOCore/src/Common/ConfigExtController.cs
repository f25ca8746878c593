/*
 * Seeds a default value for one module configuration of one entity type. The Config row is found
 * or created, keyed by the qualified names of TConfig and TEntity. A ConfigDetail holding the
 * value, JSON-serialized with the config-value settings, is then attached under the default
 * category. If the Config already has a detail for that category, nothing is added.
 */
using System;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization.Json;

namespace CYVIVO.Core.Common
{
    /// <summary>
    /// 配置扩展：初始化模块（实体）配置
    /// </summary>
    public class ConfigExtController : DomainController
    {
        /// <summary>
        /// 为实体 TEntity 初始化模块配置 TConfig 的值；已有值时不覆盖
        /// </summary>
        public virtual void InitModuleConfig<TEntity, TConfig, TValue>(TValue value)
            where TConfig : ModuleConfig<TValue>
            where TValue : ConfigValue
        {
            var typeName = typeof(TConfig).GetQualifiedName();
            var entityType = typeof(TEntity).GetQualifiedName();
            var category = DefaultCategory.Default.Id;

            var config = Query<global::CYVIVO.Common.Configs.Config>().Where(p => p.TypeName == typeName && p.EntityType == entityType).FirstOrDefault();
            if (config == null)
            {
                config = new global::CYVIVO.Common.Configs.Config { TypeName = typeName, EntityType = entityType };
                RF.Save(config);
            }
            else if (config.ConfigDetailList.Any(p => p.Category == category))
            {
                // An existing detail for the default category is kept, so repeat calls never
                // overwrite a stored value.
                return;
            }

            var detail = new ConfigDetail
            {
                Category = category,
                Value = DomainJsonConvert.SerializeObject(value, ConfigValueSerializerSettings.Settings)
            };
            detail.Config = config;
            RF.Save(detail);
        }
    }
}
