/*
 * Base classes for typed configurations. Config<V> reads its stored JSON through the abstract
 * GetJsonValue and deserializes it with the shared ConfigValueSerializerSettings; it returns
 * DefaultValue when the text is empty or cannot be parsed. Each subclass only changes the lookup
 * key handed to ConfigController.GetValue. The key is made of the config's qualified type name, a
 * scope, and a category object. The scope is "G" for global configs or the entity type's qualified
 * name for module configs. DefaultCategory, served by an in-memory repository, is the single fixed
 * category used by ModuleConfig.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Security;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Security;

namespace CYVIVO.Common.Configs
{
    [Serializable]
    public abstract class Config<V> : IConfig<V> where V : ConfigValue
    {
        protected Config() { }

        /// <summary>
        /// 以名称与说明创建；类型上的 DisplayName、Description 特性优先
        /// </summary>
        protected Config(string name, string description)
        {
            defaultName = name;
            defaultDescription = description;
        }

        private readonly string defaultName;
        private readonly string defaultDescription;

        private string name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                // Resolved on first read and then cached. The order is a DisplayName attribute
                // declared on the runtime type itself (inherited ones are ignored), then the
                // constructor name, then the qualified type name.
                return name ?? (name = GetType().GetCustomAttribute<DisplayNameAttribute>(false)?.DisplayName ?? defaultName ?? GetType().GetQualifiedName());
            }
        }
        private string discription;
        /// <summary>
        /// 说明
        /// </summary>
        public virtual string Description
        {
            get
            {
                // Same order as Name, ending with an empty string, so the field is non-null after
                // the first read and the lookup is not repeated.
                return discription ?? (discription = GetType().GetCustomAttribute<DescriptionAttribute>(false)?.Description ?? defaultDescription ?? "");
            }
        }

        /// <summary>
        /// 默认值
        /// </summary>
        public abstract V DefaultValue { get; }

        /// <summary>
        /// 获取JSON值
        /// </summary>
        /// <returns></returns>
        protected abstract string GetJsonValue();
        /// <summary>
        /// 获取配置项
        /// </summary>
        /// <returns></returns>
        protected virtual V GetValue()
        {
            var value = GetJsonValue();
            if (value.IsNotEmpty())
            {
                try
                {
                    // Any exception from deserialization is swallowed, so malformed JSON yields
                    // DefaultValue rather than an error.
                    return DomainJsonConvert.DeserializeObject<V>(value, ConfigValueSerializerSettings.Settings);
                }
                catch { }
            }
            return DefaultValue;
        }

        /// <summary>
        /// Forwards to the protected virtual GetValue, so ConfigService reaches subclass overrides
        /// through its interface cast.
        /// </summary>
        V IConfig<V>.GetValue()
        {
            return GetValue();
        }

        ConfigValue IConfig.DefaultValue
        {
            get { return (ConfigValue)DefaultValue; }
        }
    }

    [Serializable]
    public abstract class GlobalConfig<V> : Config<V>, IGlobalConfig where V : ConfigValue
    {
        protected GlobalConfig() { }

        protected GlobalConfig(string name, string description) : base(name, description) { }

        ConfigValue IGlobalConfig.ConfigValue
        {
            get
            {
                return (ConfigValue)GetValue();
            }
        }

        /// <summary>
        /// 获取JSON值
        /// </summary>
        /// <returns></returns>
        protected override string GetJsonValue()
        {
            // Global scope "G" with no category. The key is the runtime type's qualified name, so
            // each concrete subclass has its own stored value.
            return AppRuntime.Service.Resolve<ConfigController>().GetValue(GetType().GetQualifiedName(), "G", null);
        }
    }


    [Serializable]
    public abstract class GlobalCategoryConfig<C,V> : GlobalConfig<V>, IGlobalCategoryConfig where C : Entity where V:ConfigValue
    {
        /// <summary>
        /// 当前分类
        /// </summary>
        public C Category { get; set; }

        /// <summary>
        /// 获取JSON值
        /// </summary>
        /// <returns></returns>
        protected override string GetJsonValue()
        {
            // Same global scope, also keyed by Category, which ConfigService assigns just before
            // reading. Category stays on the instance after a read and is used by later reads
            // unless replaced.
            return AppRuntime.Service.Resolve<ConfigController>().GetValue(GetType().GetQualifiedName(), "G",Category);
        }
    }


    [Serializable]
    public abstract class ModuleCategoryConfig<C, V> : Config<V>, IModuleCategoryConfig where V : ConfigValue
    {
        /// <summary>
        /// 实体类型
        /// </summary>
        public Type EntityType { get; set; }
        /// <summary>
        /// 当前分类
        /// </summary>
        public C Category { get; set; }
        /// <summary>
        /// 获取JSON值
        /// </summary>
        /// <returns></returns>
        protected override string GetJsonValue()
        {
            // Scoped by EntityType's qualified name rather than "G"; ConfigService sets EntityType
            // and Category before reading.
            return AppRuntime.Service.Resolve<ConfigController>().GetValue(GetType().GetQualifiedName(), EntityType.GetQualifiedName(),Category);
        }
    }
    [Serializable]
    public abstract class ModuleConfig<V> : ModuleCategoryConfig<DefaultCategory, V>, IModuleConfig where V : ConfigValue
    {
        /// <summary>
        /// 获取JSON值
        /// </summary>
        /// <returns></returns>
        protected override string GetJsonValue()
        {
            // Ignores Category and always passes DefaultCategory.Default, so a module config
            // without categories has one value per entity type.
            return AppRuntime.Service.Resolve<ConfigController>().GetValue(GetType().GetQualifiedName(), EntityType.GetQualifiedName(),DefaultCategory.Default);
        }
    }

    [Serializable]
    [RootEntity]
    [Label("默认分类")]
    public class DefaultCategory : StringEntity
    {
        private static DefaultCategory _default;
        /// <summary>
        /// Created on first access with Id "C"; later reads return the same instance.
        /// </summary>
        public static DefaultCategory Default
        {
            get
            {
                if (_default == null)
                {
                    _default = new DefaultCategory()
                    {
                        Id = "C",
                        Name ="默认"
                    };
                }
                return _default;
            }
        }
        /// <summary>
        /// 名称
        /// </summary>
        [Label("分类")]
        public static readonly Property<string> NameProperty = P<DefaultCategory>.Register(e => e.Name);

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }
    public class DefaultCategoryList : EntityList<DefaultCategory>
    { }
    [IgnoreProxy]
    internal class DefaultCategoryRepository : EntityRepository
    {
        private static DefaultCategoryList _all;
        private static DefaultCategoryList All
        {
            get
            {
                if (_all == null)
                {
                    _all = new DefaultCategoryList();
                    _all.Add(DefaultCategory.Default);
                }
                return _all;
            }
        }

        /// <summary>
        /// Paging and eager-load options are ignored; the list holds just DefaultCategory.Default.
        /// </summary>
        public override EntityList GetAll(PagingInfo paging, EagerLoadOptions eagerLoad)
        {
            return All;
        }


        public override Entity GetById(object id, EagerLoadOptions eagerLoad)
        {
            // Compares the id's string form, so "C" finds the default category, while any other
            // id, or null, returns null.
            return All.FirstOrDefault(p => p.Id == id?.ToString());
        }
    }

}
