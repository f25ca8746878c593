/*
 * Static entry point for reading typed configurations. In a test location, each overload first
 * asks the Mock delegate. It returns the mock's result only when that result is an instance of the
 * expected value type; otherwise, including when Mock returns null, the real read runs. The
 * overloads then write the supplied category and entity type onto the config instance itself,
 * where they remain for later calls. Finally they read the value through the IConfig<V> interface.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Security;

namespace CYVIVO.Common.Configs
{
    public static class ConfigService
    {
        /// <summary>
        /// 获取配置
        /// </summary>
        /// <param name="config">配置</param>
        /// <returns></returns>
        public static V GetConfig<V>(IConfig<V> config) where V : ConfigValue
        {
            // `as V` turns a mocked value of another ConfigValue type into null, which falls
            // through to the stored configuration.
            if (AppRuntime.Location.IsTest && Mock != null)
            {
                var mocked = Mock(config) as V;
                if (mocked != null)
                {
                    return mocked;
                }
            }
            // 不指定实体类型读模块配置：取配置所关联的实体类型（保存时所用的）
            if (config is IModuleCategoryConfig module && module.EntityType == null)
                module.EntityType = CYVIVO.Reflection.TypeHelper.GetTypeWithAssemblyFile(RF.GetAll<Module.ModuleConfig>().FirstOrDefault(p => p.Config?.GetType() == config.GetType())?.EntityType);
            // Before this read, a module config with no EntityType gets one from the first saved
            // ModuleConfig record whose Config has the same runtime type. That record's EntityType
            // string is resolved with TypeHelper.GetTypeWithAssemblyFile. A later call finds
            // EntityType already set and skips the lookup.
            return config.GetValue();
        }

        /// <summary>
        /// 获取配置
        /// </summary>
        /// <param name="config">配置</param>
        /// <returns></returns>
        public static V GetConfig<V>(GlobalConfig<V> config) where V : ConfigValue
        {
            if (AppRuntime.Location.IsTest && Mock != null)
            {
                var mocked = Mock(config) as V;
                if (mocked != null)
                {
                    return mocked;
                }
            }
            // The cast reaches the explicit interface implementation, because Config<V>.GetValue
            // is protected.
            return ((IConfig<V>)config).GetValue();
        }



        /// <summary>
        /// 获取配置
        /// </summary>
        /// <param name="config">配置</param>
        /// <param name="category">分类</param>
        /// <returns></returns>
        public static V GetConfig<V, C>(GlobalCategoryConfig<C, V> config, C category)
            where V : ConfigValue
            where C : Entity
        {
            if (AppRuntime.Location.IsTest && Mock != null)
            {
                var mocked = Mock(config) as V;
                if (mocked != null)
                {
                    return mocked;
                }
            }
            // Set on the passed instance, so GetJsonValue keys the lookup by this category.
            config.Category = category;
            return ((IConfig<V>)config).GetValue();
        }

        /// <summary>
        /// 获取配置
        /// </summary>
        /// <param name="config">配置</param>
        /// <param name="category">分类</param>
        /// <returns></returns>
        public static V GetConfig<V, C>(ModuleCategoryConfig<C, V> config, Type type, C category)
            where V : ConfigValue
            where C : Entity
        {
            if (AppRuntime.Location.IsTest && Mock != null)
            {
                var mocked = Mock(config) as V;
                if (mocked != null)
                {
                    return mocked;
                }
            }
            config.Category = category;
            config.EntityType = type;
            return ((IConfig<V>)config).GetValue();
        }

        /// <summary>
        /// 获取配置
        /// </summary>
        /// <param name="config">配置</param>
        /// <param name="type">实体类型</param>
        /// <returns></returns>
        public static V GetConfig<V>(ModuleConfig<V> config, Type type)
            where V : ConfigValue
        {
            if (AppRuntime.Location.IsTest && Mock != null)
            {
                var mocked = Mock(config) as V;
                if (mocked != null)
                {
                    return mocked;
                }
            }
            // ModuleConfig.GetJsonValue ignores Category and uses DefaultCategory.Default, so only
            // the entity type needs setting.
            config.EntityType = type;
            return ((IConfig<V>)config).GetValue();
        }

        /// <summary>
        /// 模拟配置。大部分情况请不要使用
        /// </summary>
        public static Func<IConfig, ConfigValue> Mock { get; set; }


    }
}
