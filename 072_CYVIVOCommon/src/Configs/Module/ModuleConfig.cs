/*
 * Concrete ConfigViewModel for configurations tied to an entity type. It stores the entity type
 * name, a module type and a domain name as strings, and keeps an aggregated detail list of
 * ModuleConfigDetail. The attached IModuleCategoryConfig is exposed as ConfigInstance, so Name,
 * Description, DefaultValue and TypeName derive from it. ConfigService searches saved records of
 * this type by Config's runtime type to find the entity type of a module config read without one.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.Configs.Module
{
    /// <summary>
    /// 业务实体配置项
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(ModuleConfigCriteria))]
    [Label("模块配置项")]
    [DisplayMember("Config")]
    public class ModuleConfig : ConfigViewModel
    {
        /// <summary>
        /// 实体类型
        /// </summary>
        [Label("实体类型")]
        public static readonly Property<string> EntityTypeProperty = P<ModuleConfig>.Register(e => e.EntityType);

        /// <summary>
        /// 配置项
        /// </summary>
        [Label("配置项实体")]
        public static readonly Property<string> ModuleTypeProperty = P<ModuleConfig>.Register(e => e.ModuleType);


        /// <summary>
        /// 实体名称
        /// </summary>
        [Label("实体名称")]
        public static readonly Property<string> DomainNameProperty = P<ModuleConfig>.Register(e => e.DomainName);


        /// <summary>
        /// 实体名
        /// </summary>
        [Label("实体明细列表")]
        public static readonly ListProperty<EntityList<ModuleConfigDetail>> DetailListProperty = P<ModuleConfig>.RegisterList(e => e.DetailList
            ,new ListPropertyMeta() { DataProvider = new ListLoaderProvider(e => new EntityList<ModuleConfigDetail>()), HasManyType = HasManyType.Aggregation });

        /// <summary>
        /// 配置
        /// </summary>
        public IModuleCategoryConfig Config { get; set; }

        /// <summary>
        /// 配置实例
        /// </summary>
        protected override IConfig ConfigInstance
        {
            // Config is a plain property, not a managed one; when it is null, the inherited
            // derived properties fall back to null or "NIL".
            get { return Config; }
        }

        /// <summary>
        /// 实体类型
        /// </summary>
        public string EntityType
        {
            // Qualified type name as text; ConfigService turns it back into a Type with
            // TypeHelper.GetTypeWithAssemblyFile.
            get { return GetProperty(EntityTypeProperty); }
            set { SetProperty(EntityTypeProperty, value); }
        }

        /// <summary>
        /// 配置项
        /// </summary>
        public string ModuleType
        {
            get { return GetProperty(ModuleTypeProperty); }
            set { SetProperty(ModuleTypeProperty, value); }
        }

        /// <summary>
        /// 实体名称
        /// </summary>
        public string DomainName
        {
            get { return GetProperty(DomainNameProperty); }
            set { SetProperty(DomainNameProperty, value); }
        }

        /// <summary>
        /// 实体名
        /// </summary>
        public EntityList<ModuleConfigDetail> DetailList
        {
            // Loaded lazily through the list's data provider, which creates a new empty list.
            get { return GetLazyList(DetailListProperty); }
        }
    }
}
