/*
 * Builds a catalogue of global configuration items in memory by reflection and serves it through a
 * repository rather than through stored rows. GlobalConfig wraps one IGlobalConfig instance with
 * its name, description, category type and value type. GlobalConfigRepository's
 * DicGlobalConfigList getter scans every module except the assembly named CYVIVO and creates an
 * instance of each concrete IGlobalConfig type. It caches the resulting list in a static
 * dictionary, paired with the current AppRuntime.InvOrg value. GetById and GetAll read the list
 * paired with the current InvOrg, so the first call for each organisation value triggers the scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Security;
using System.Reflection;

namespace CYVIVO.Common.Configs.Global
{
    /// <summary>
    /// 全局配置项
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(GlobalConfigCriteria))]
    [Label("全局配置项")]
    [DisplayMember("Config")]
    public class GlobalConfig : ConfigViewModel
    {
		/// <summary>
		/// 配置项实例
		/// </summary>
		public IGlobalConfig Config { get; set; }

		/// <summary>
		/// 配置项实例
		/// </summary>
		protected override IConfig ConfigInstance => Config;

		/// <summary>
		/// 配置项实体 属性字段
		/// </summary>
		[Label("配置项实体")]
        public static readonly Property<string> ModuleTypeProperty = P<GlobalConfig>.Register(e => e.ModuleType);
        /// <summary>
        /// 配置项实体
        /// </summary>
        public string ModuleType
        {
            get { return GetProperty(ModuleTypeProperty); }
            set { SetProperty(ModuleTypeProperty, value); }
        }
        /// <summary>
        /// 全局配置明细列表 属性字段
        /// </summary>
        [Label("全局配置明细列表")]
        public static readonly ListProperty<EntityList<GlobalConfigDetail>> DetailListProperty = P<GlobalConfig>.RegisterList(e => e.DetailList, 
            new ListPropertyMeta
            {
                DataProvider = new ListLoaderProvider(e => new EntityList<GlobalConfigDetail>()),
                HasManyType = HasManyType.OneToMany //一对多
            });
        /// <summary>
        /// 全局配置明细列表
        /// </summary>
        public EntityList<GlobalConfigDetail> DetailList
        {
            // The lazy load goes through DetailListProperty's ListLoaderProvider, which returns a
            // new empty EntityList, so the detail list starts empty instead of being fetched from
            // storage.
            get { return GetLazyList<EntityList<GlobalConfigDetail>>(DetailListProperty); }
        }
    }

    [IgnoreProxy]
    public class GlobalConfigRepository : EntityRepository<GlobalConfigRepository, GlobalConfig>
    {
        /// <summary>
        /// Serialises the build of the static cache, so concurrent first readers for one
        /// organisation value scan the modules only once.
        /// </summary>
        private static object syncLocker = new object();

        /// <summary>
        /// 获取配置列表并集
        /// </summary>
        public static Dictionary<EntityList<GlobalConfig>, int?> DicGlobalConfigList
        {
            get
            {
                // The list is built only when no cached entry is paired with the current InvOrg.
                // The same check repeats inside the lock, so a thread that waited does not add a
                // second list for a value another thread has just filled.
                if (_dicglobalConfigList.Count == 0 || _dicglobalConfigList.Where(p=>p.Value == AppRuntime.InvOrg).Count() <= 0) //org为null时，尝试重新获取列表
                {
                    lock (syncLocker) //保证线程安全
                    {
                        if (_dicglobalConfigList.Count == 0 || _dicglobalConfigList.Where(p => p.Value == AppRuntime.InvOrg).Count() <= 0) //org为null时，尝试重新获取列表
                        {
                            var list = new EntityList<GlobalConfig>();

                            foreach (var asm in AppRuntime.GetAllModules())
                            {
                                if (asm.Assembly.GetName().Name == "CYVIVO") //忽略框架层
                                {
                                    continue;
                                }
                                foreach (var type in asm.Assembly.GetTypes())
                                {
                                    if (typeof(IGlobalConfig).IsAssignableFrom(type) && !type.IsAbstract)
                                    {
                                        var conf = Activator.CreateInstance(type) as IGlobalConfig;
                                        // Reads the category and value types from the nearest
                                        // GlobalCategoryConfig<,> or GlobalConfig<> found in the
                                        // type's base chain.
                                        var genericArgs = GetGenericArguments(type);
                                        // Id is the MD5 hash of the type's qualified name with
                                        // hyphens removed, so one config type gets the same Id on
                                        // every scan and for every organisation.
                                        var ge = new GlobalConfig
                                        {
                                            Id = CryptographyHelper.MD5(type.GetQualifiedName()).Replace("-", string.Empty),
                                            Config = conf
                                        };
                                        ge.Name = ge.Config.Name;
                                        ge.Description = ge.Config.Description;
                                        // GlobalCategoryConfig<TCategory, TValue> yields two
                                        // arguments: the first is the category type and the second
                                        // the value type. The single argument of GlobalConfig<T>
                                        // becomes the value type only.
                                        if (genericArgs.Length == 2)
                                        {
                                            ge.CategoryType = genericArgs[0];
                                            ge.ValueType = genericArgs[1];
                                        }
                                        else
                                        {
                                            ge.ValueType = genericArgs[0];
                                        }
     
                                        list.Add(ge);
                                    }
                                }
                            }
                            // Marks the freshly built list as saved, so these items count as
                            // existing rather than new.
                            list.MarkSaved();
                            _dicglobalConfigList.Add(list, AppRuntime.InvOrg);
                        }
                    }
                }

                return _dicglobalConfigList;
            }
            set
            {
                _dicglobalConfigList = value;
            }
        }

        /// <summary>
        /// Walks the base-type chain recursively. For a class that derives from
        /// GlobalConfig&lt;X&gt; through one intermediate class, the first call fails both generic
        /// checks, recurses on the base and returns [X]. If neither generic base is found anywhere
        /// in the chain, it returns null.
        /// </summary>
        private static Type[] GetGenericArguments(Type t)
        {
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(GlobalCategoryConfig<,>))
            {
                return t.GetGenericArguments();
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(GlobalConfig<>))
            {
                return t.GetGenericArguments();
            }
            if (t.BaseType != null)
            {
                return GetGenericArguments(t.BaseType);
            }
            return null;
            
        }

        public override Entity GetById(object id, EagerLoadOptions eagerLoad)
        {
            // Matches the stored string Id against id converted to a string. The eager-load option
            // is not used.
            return DicGlobalConfigList.Where(p => p.Value == AppRuntime.InvOrg).FirstOrDefault().Key.FirstOrDefault(p => p.Id == id?.ToString());
        }

        public override EntityList GetAll(PagingInfo paging = null, EagerLoadOptions eagerLoad = null)
        {
            // Paging is ignored, and the whole cached list for the current organisation value is
            // returned.
            return DicGlobalConfigList.Where(p => p.Value == AppRuntime.InvOrg).FirstOrDefault().Key;
        }

        static Dictionary<EntityList<GlobalConfig>, int?> _dicglobalConfigList = new Dictionary<EntityList<GlobalConfig>, int?>();

    }
}
