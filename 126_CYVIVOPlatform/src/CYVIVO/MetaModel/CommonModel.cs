/*
 * Holds the process-wide entity and module metadata registries as static instances. The entity
 * registry is a thin layer over EntityConfig, which builds and caches each entity type's metadata
 * on demand. Lookups, enumeration and the configured event all delegate there, so the registry
 * keeps no state of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.MetaModel
{
    /// <summary>
    /// 通用模型：实体元数据（由各实体的 EntityConfig 配置）与界面模块
    /// </summary>
    public static partial class CommonModel
    {
        /// <summary>
        /// 实体元数据
        /// </summary>
        public static EntityMetaRepository Entities { get; } = new EntityMetaRepository();

        /// <summary>
        /// 界面模块
        /// </summary>
        public static ModuleMetaRepository Modules { get; } = new ModuleMetaRepository();
    }

    /// <summary>
    /// 实体元数据的集合（CommonModel.Entities）：按类型取实体的 <see cref="EntityMeta"/>，
    /// 枚举时为程序中所有有 EntityConfig 的实体类型的元数据。
    /// </summary>
    public class EntityMetaRepository : IEnumerable<EntityMeta>
    {
        /// <summary>
        /// 实体元数据配置完成后（每个实体类型一次），同 EntityConfig.EntityMetaConfigured
        /// </summary>
        public static event EventHandler<EntityMetaEventArgs> EntityMetaConfigured
        {
            // Subscriptions are passed straight to EntityConfig's static event, so a handler
            // attached here fires for each entity type configured after it is attached.
            add => EntityConfig.EntityMetaConfigured += value;
            remove => EntityConfig.EntityMetaConfigured -= value;
        }

        /// <summary>
        /// 实体类型的元数据；不是实体类型时为空
        /// </summary>
        public EntityMeta Find(Type entityType)
        {
            // Returns null for null, and for abstract types that still have open generic
            // parameters (&& binds tighter than ||), before the Entity check.
            if (entityType == null || entityType.IsAbstract && entityType.ContainsGenericParameters) return null;
            if (!typeof(Entity).IsAssignableFrom(entityType)) return null;
            return EntityConfig.GetMeta(entityType);
        }

        /// <summary>
        /// 实体类型的元数据；不是实体类型时抛出异常
        /// </summary>
        public EntityMeta Get(Type entityType)
        {
            if (entityType == null) throw new ArgumentNullException(nameof(entityType));
            return this.Find(entityType) ?? throw new InvalidOperationException($"{entityType.FullName} 不是实体类型，没有实体元数据");
        }

        /// <summary>
        /// 加载所有有配置的实体的元数据
        /// </summary>
        public void EnsureAllLoaded()
        {
            // Calling GetMeta for every configured type builds and caches any metadata not built
            // yet.
            foreach (var type in EntityConfig.GetConfiguredEntityTypes())
                EntityConfig.GetMeta(type);
        }

        /// <summary>
        /// 有配置的实体类型的数目
        /// </summary>
        public int Count => this.ConfiguredTypes().Count();

        /// <summary>
        /// Each enumeration rescans the configured types, skips open generic ones, and resolves
        /// metadata one item at a time, building any that is missing.
        /// </summary>
        public IEnumerator<EntityMeta> GetEnumerator()
            => this.ConfiguredTypes().Select(EntityConfig.GetMeta).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

        private IEnumerable<Type> ConfiguredTypes()
            => EntityConfig.GetConfiguredEntityTypes().Where(t => t != null && !t.ContainsGenericParameters);
    }
}
