/*
 * Exposes read operations over the module configuration tables: bulk loads of modules, view
 * configs and command configs, plus single-module lookups by key, by label, or by key and
 * platform, each returning null when no row matches.
 */
using CYVIVO.Common;
using CYVIVO.Common.Platform;
using CYVIVO.Domain;

namespace CYVIVO.Mda.Metadatas.Modules
{
    /// <summary>
    /// 元数据控制器
    /// </summary>
    public class ModuleConfigController : DomainController
    {
        /// <summary>
        /// 获取所有功能模块配置
        /// </summary>
        public virtual EntityList<ModuleConfig> GetAllModuleConfig()
        {
            var eagerLoadOptions = new EagerLoadOptions();
            // Eager loading brings each module's views and each view's command list in the same
            // load, so walking them afterwards does not go through the lazy loads in their
            // getters.
            eagerLoadOptions.LoadWith(ModuleConfig.ModuleViewConfigListProperty);
            eagerLoadOptions.LoadWith(ModuleViewConfig.CmdConfigListProperty);
            return Query<ModuleConfig>().ToList(null, eagerLoadOptions);
        }

        public virtual EntityList<ModuleConfig> GetAllModuleConfig2()
        {
            // Returns the same rows as GetAllModuleConfig but without eager loading, so child
            // lists load on first access.
            return Query<ModuleConfig>().ToList();
        }

        /// <summary>
        /// 获取所有模块视图配置
        /// </summary>
        public virtual EntityList<ModuleViewConfig> GetAllModuleViewConfig()
        {
            return Query<ModuleViewConfig>().ToList();
        }

        /// <summary>
        /// 获取全部指令配置
        /// </summary>
        /// <returns></returns>
        public virtual EntityList<CmdConfig> GetAllCmdConfig()
        {
            return Query<CmdConfig>().ToList();
        }

        /// <summary>
        /// 按模块Key获取模块配置
        /// </summary>
        public virtual ModuleConfig GetModuleConfig(string moduleKey)
        {
            Check.NotNullOrWhiteSpace(moduleKey, nameof(moduleKey));
            // Key is unique only per platform, so when one key exists on several platforms this
            // returns whichever row the query yields first.
            return Query<ModuleConfig>().Where(p => p.Key == moduleKey).FirstOrDefault();
        }

        public virtual ModuleConfig GetModuleConfigByName(string modelName)
        {
            Check.NotNullOrWhiteSpace(modelName, nameof(modelName));
            // Matches on Label, which has no uniqueness rule, so the first matching row is
            // returned.
            return Query<ModuleConfig>().Where(p => p.Label == modelName).FirstOrDefault();
        }

        /// <summary>
        /// 按模块Key和平台获取模块配置
        /// </summary>
        public virtual ModuleConfig GetModuleConfig(string moduleKey, Platform platform)
        {
            Check.NotNullOrWhiteSpace(moduleKey, nameof(moduleKey));
            // Key and platform together match the unique index, so at most one row can satisfy
            // this filter.
            return Query<ModuleConfig>().Where(p => p.Key == moduleKey && p.Platform == platform).FirstOrDefault();
        }
    }
}
