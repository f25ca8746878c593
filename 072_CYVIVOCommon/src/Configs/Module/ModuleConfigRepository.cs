/*
 * Builds and caches, per organisation value, a list of module configuration items: one for each
 * pairing of a config type with an entity type that uses it. GetConfigTypes gathers the pairings
 * from ConfigForEntity attributes on config types and EntityWithConfig attributes on entity types.
 * The DicModuleConfigList getter turns each pairing into a ModuleConfig with a hashed Id, a name,
 * value types and a default value. GetById, GetAll and HasConfigForType read the list stored with
 * the current AppRuntime.InvOrg, and GetByParentId returns an empty detail list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.Modules;
using CYVIVO.Security;
using System.Reflection;

namespace CYVIVO.Common.Configs.Module
{
	[IgnoreProxy]
    public class ModuleConfigRepository : EntityRepository
    {
        /// <summary>
        /// 获取配置列表并集
        /// </summary>
        public static Dictionary<EntityList<ModuleConfig>, int?> DicModuleConfigList
        {
            get
            {
                // The list is built only when no cached list is paired with the current InvOrg.
                // The check repeats under syncLocker, so threads that waited do not add a
                // duplicate list for the same value.
                if (_dicmoduleConfigList.Count == 0 || _dicmoduleConfigList.Where(p => p.Value == AppRuntime.InvOrg).Count() <= 0) //org为null时，尝试重新获取列表
                {
                    lock (syncLocker) //保证线程安全
                    {
                        if (_dicmoduleConfigList.Count == 0 || _dicmoduleConfigList.Where(p => p.Value == AppRuntime.InvOrg).Count() <= 0) //org为null时，尝试重新获取列表
                        {
                            var list = new EntityList<ModuleConfig>();

                            foreach (var item in GetConfigTypes())
                            {
                                foreach (var moduleType in item.Value)
                                {
                                    // For a type derived from ModuleCategoryConfig<C, V>, this
                                    // yields [C, V], so CategoryType becomes C and ValueType
                                    // becomes V. With no such base the array is empty, and both
                                    // are null.
                                    var genericArgs = GetGenericArguments(item.Key);
                                    // The Id hashes the config type name, a bar and the entity
                                    // type name. So one config used by two entities yields two
                                    // items with different Ids, and each Id stays the same across
                                    // scans.
                                    var mc = new ModuleConfig
                                    {
                                        Id = CryptographyHelper.MD5(item.Key.GetQualifiedName() + "|" + moduleType.GetQualifiedName()).Replace("-", string.Empty),
                                        EntityType = moduleType.GetQualifiedName(),
                                        Config = Activator.CreateInstance(item.Key) as IModuleCategoryConfig,
                                        CategoryType = genericArgs.FirstOrDefault(),
                                        ValueType = genericArgs.LastOrDefault()
                                    };
                                    mc.Name = mc.Config.Name;
                                    mc.Description = mc.Config.Description;
                                    // An EntityWithConfig attribute on the entity that targets
                                    // this config overrides the config's name and description, but
                                    // only for attribute values that are not empty.
                                    if (moduleType.IsDefined(typeof(EntityWithConfigAttribute), false))
                                    {
                                        var att = moduleType.GetCustomAttributes(typeof(EntityWithConfigAttribute), false).OfType<EntityWithConfigAttribute>().FirstOrDefault(t => t.ConfigType == item.Key);
                                        if (att != null)
                                        {
                                            if (att.Name.IsNotEmpty())
                                            {
                                                mc.Name = att.Name;
                                            }
                                            if (att.Description.IsNotEmpty())
                                            {
                                                mc.Description = att.Description;
                                            }
                                        }
                                    }
                                    // Each item starts with a new default instance of ValueType.
                                    // Stored values are applied later by
                                    // ModuleConfigCriteria.UpdateConfigValue.
                                    mc.ConfigValue = Activator.CreateInstance(mc.ValueType) as ConfigValue;
                                    try
                                    {
                                        // The domain name is the entity's Label text. Exceptions
                                        // while reading the attribute are discarded, and a missing
                                        // label falls back to the entity's qualified type name.
                                        mc.DomainName = moduleType.GetCustomAttribute<ObjectModel.LabelAttribute>()?.Label;
                                    }
                                    catch
                                    {
                                    }
                                    if (mc.DomainName == null)
                                    {
                                        mc.DomainName = mc.EntityType;
                                    }
                                    list.Add(mc);
                                }
                            }

                            _dicmoduleConfigList.Add(list, AppRuntime.InvOrg);
                        }
                    }
                }

                return _dicmoduleConfigList;
            }
            set
            {
                _dicmoduleConfigList = value;
            }
        }

        static Dictionary<CYVIVO.Domain.EntityList<ModuleConfig>, int?> _dicmoduleConfigList = new Dictionary<CYVIVO.Domain.EntityList<ModuleConfig>, int?>();
        private static object syncLocker = new object();

        /// <summary>
        /// Returns true when the current organisation's list has an item whose EntityType equals
        /// the given type's qualified name.
        /// </summary>
        public static bool HasConfigForType(Type entityType)
        {
            return DicModuleConfigList.Where(p => p.Value == AppRuntime.InvOrg).FirstOrDefault().Key.Any(p=>p.EntityType == entityType.GetQualifiedName());
        }

        /// <summary>
        /// Same recursive base-chain walk as the global repository, but it recognises only
        /// ModuleCategoryConfig&lt;,&gt;, and it returns an empty array instead of null when
        /// nothing matches.
        /// </summary>
        private static System.Type[] GetGenericArguments(System.Type t)
        {
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ModuleCategoryConfig<,>))
            {
                return t.GetGenericArguments();
            }
            if (t.BaseType != null)
            {
                return GetGenericArguments(t.BaseType);
            }
            return new Type[] { };
        }

        /// <summary>
        /// 获取配置对象的类型
        /// </summary>
        /// <returns>返回一个字典，键为配置类型，值为使用该配置的实体类型列表</returns>
        private static Dictionary<System.Type, List<System.Type>> GetConfigTypes()
        {
            // Keys are config types and values are the entity types that use them. Both attribute
            // directions append to the same list, so a pairing declared on both sides is added
            // twice.
            Dictionary<System.Type, List<System.Type>> dic = new Dictionary<System.Type, List<System.Type>>();
            foreach (var asm in AppRuntime.GetAllModules())
            {
                // Types in the assembly named CYVIVO are not scanned.
                if (asm.Assembly.GetName().Name == "CYVIVO") //忽略框架层
                {
                    continue;
                }
                foreach (var type in asm.Assembly.GetTypes())
                {
                    // A config type can carry several ConfigForEntity attributes. Each attribute
                    // adds its EntityType to that config's list.
                    var attrs = type.GetCustomAttributes(typeof(ConfigForEntityAttribute), false);
                    if (attrs.Length > 0)
                    {
                        List<System.Type> list;
                        if (!dic.TryGetValue(type, out list))
                        {
                            list = new List<Type>();
                            dic.Add(type, list);
                        }
                        foreach (ConfigForEntityAttribute att in attrs)
                        {
                            list.Add(att.EntityType);
                        }
                    }

                    var attrs2 = type.GetCustomAttributes(typeof(EntityWithConfigAttribute), false);
                    if (attrs2.Length > 0)
                    {
                        // An entity type can name several config types. The entity is appended to
                        // the list of each config type it names, and a list is created the first
                        // time a config type is seen.
                        foreach (EntityWithConfigAttribute att in attrs2)
                        {
                            List<System.Type> list;
                            if (!dic.TryGetValue(att.ConfigType, out list))
                            {
                                list = new List<Type>();
                                dic.Add(att.ConfigType, list);
                            }
                            list.Add(type);
                        }
                    }
                }
            }

            return dic;
        }

        public override Entity GetById(object id, EagerLoadOptions eagerLoad)
        {
            return DicModuleConfigList.Where(p=>p.Value == AppRuntime.InvOrg).FirstOrDefault().Key.FirstOrDefault(p => p.Id == id?.ToString());
        }

        public override EntityList GetAll(PagingInfo paging, EagerLoadOptions eagerLoad)
        {
            return DicModuleConfigList.Where(p => p.Value == AppRuntime.InvOrg).FirstOrDefault().Key;
        }

        /// <summary>
        /// Whatever parentId is passed, the result is a new empty ModuleConfigDetail list, so
        /// module configs have no loaded details here.
        /// </summary>
        public override EntityList GetByParentId(object parentId, PagingInfo paging = null, EagerLoadOptions eagerLoad = null)
        {
            return new EntityList<ModuleConfigDetail>();
        }
    }
}
