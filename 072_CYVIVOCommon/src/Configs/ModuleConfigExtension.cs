/*
 * Lets a typed module config be read for an entity type with extension syntax, handing the whole
 * lookup to ConfigService.
 */
using System;

namespace CYVIVO.Common.Configs
{
    /// <summary>
    /// 模块配置的读取扩展
    /// </summary>
    public static class ModuleConfigExtension
    {
        /// <summary>
        /// 获取指定实体类型的模块配置，同 ConfigService.GetConfig(config, type)
        /// </summary>
        public static V GetConfig<V>(this ModuleConfig<V> config, Type type) where V : ConfigValue
        {
            return ConfigService.GetConfig(config, type);
        }
    }
}
