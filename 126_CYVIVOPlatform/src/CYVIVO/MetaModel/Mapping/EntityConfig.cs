/*
 * Finds every concrete EntityConfig<T> subclass in the loaded assemblies and groups them by the
 * entity type they configure. The first GetMeta call for an entity type builds its metadata by
 * running the configs of that type and of each base type, base types first. Finished metadata is
 * cached in a concurrent dictionary. Building happens under one lock, and a separate in-progress
 * table hands a config that asks for its own type the partly built instance instead of recursing.
 * A config written for a base type works on a typed view that is copied back afterwards, and
 * EntityMetaConfigured fires once per type before the metadata is published.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CYVIVO.MetaModel
{
    /// <summary>
    /// 实体配置的基类：找到程序中所有的实体配置，按实体类型（基类的配置在前）对实体元数据运行它们。
    /// </summary>
    public abstract class EntityConfig
    {
        /// <summary>
        /// 实体 <typeparamref name="T"/> 的查询（视图映射的查询语法：from a in Query&lt;A&gt;() ...）；
        /// 在基类里，让派生配置中的 Query.From/Query.Table 仍指向 <see cref="EntityConfig{TEntity}.Query"/>
        /// </summary>
        protected static CYVIVO.Domain.IEntityQueryer<T> Query<T>() where T : CYVIVO.Domain.Entity => CYVIVO.Domain.DB.Query<T>();

        /// <summary>
        /// 表或视图 <paramref name="tableName"/>（别名 <paramref name="alias"/>）上的视图查询；<paramref name="where"/> 为 SQL 条件，空时不加条件
        /// </summary>
        protected static CYVIVO.Domain.Query.IQuery Query(string tableName, string alias, string where) => new CYVIVO.Domain.Query.SQLServerQuery
        {
            SelectStatement = "SELECT " + alias + ".* FROM `" + tableName + "` " + alias + (string.IsNullOrWhiteSpace(where) ? string.Empty : " WHERE " + where)
        };

        /// <summary>
        /// Finished metadata, read without the lock on the fast path; an entry is added only after
        /// its configuration is complete.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, EntityMeta> _metas = new ConcurrentDictionary<Type, EntityMeta>();
        /// <summary>
        /// Metadata still being configured; read and written only while _scanLock is held.
        /// </summary>
        private static readonly Dictionary<Type, EntityMeta> _building = new Dictionary<Type, EntityMeta>();
        /// <summary>
        /// Shared by GetMeta and GetConfigTypes. Monitor locks are reentrant, so GetConfigTypes
        /// reached from inside GetMeta on the same thread does not deadlock.
        /// </summary>
        private static readonly object _scanLock = new object();
        private static List<Type> _configTypes;

        /// <summary>
        /// 实体元数据配置完成后（每个实体类型一次）
        /// </summary>
        public static event EventHandler<EntityMetaEventArgs> EntityMetaConfigured;

        /// <summary>
        /// 配置的实体类型
        /// </summary>
        public abstract Type EntityType { get; }

        /// <summary>
        /// 正在配置的实体元数据
        /// </summary>
        public EntityMeta Meta { get; internal set; }

        /// <summary>
        /// 配置实体元数据（表映射等）
        /// </summary>
        protected virtual void ConfigMeta() { }

        /// <summary>
        /// 实体启用伪删除：表中加 IS_PHANTOM 列，删除时只标记；删除父实体时在内存中删除子实体
        /// </summary>
        protected void EnablePhantoms()
        {
            this.Meta.IsPhantomEnabled = true;
            this.Meta.DeletingChildrenInMemory = true;
            // Maps the IS_PHANTOM column only if the entity has a property of that name; otherwise
            // only the two flags are set.
            this.Meta.Property("IS_PHANTOM")?.MapColumn();
        }

        /// <summary>
        /// 声明实体的验证规则
        /// </summary>
        protected virtual void AddValidations(IValidationDeclarer rules) { }

        internal void RunConfigMeta() => this.ConfigMeta();

        internal void RunAddValidations(IValidationDeclarer rules) => this.AddValidations(rules);

        /// <summary>
        /// 找到（或创建并配置）实体类型的元数据
        /// </summary>
        public static EntityMeta GetMeta(Type entityType)
        {
            // Double-checked lookup: a cache hit skips the lock, and the second check under the
            // lock catches metadata that another thread finished while this one waited.
            if (_metas.TryGetValue(entityType, out var meta)) return meta;
            lock (_scanLock)
            {
                if (_metas.TryGetValue(entityType, out meta)) return meta;
                // Reached only by reentrant calls on the thread that holds the lock, which get
                // metadata whose configuration is still running.
                if (_building.TryGetValue(entityType, out meta)) return meta;
                meta = EntityMetaTyping.Create(entityType);
                // 先登记为正在配置，配置中再取本类型的元数据时不会无限递归
                _building[entityType] = meta;
                foreach (var config in CreateConfigs(entityType))
                {
                    // 基类的配置作用于派生类的元数据时，配置看到的是基类类型的元数据视图，运行后同步回来
                    var view = EntityMetaTyping.ViewFor(config, meta);
                    config.Meta = view;
                    // A config that throws is logged and skipped; the remaining configs still run
                    // and the metadata is still cached.
                    try { config.RunConfigMeta(); }
                    catch (Exception ex) { AppRuntime.Logger.Error("实体配置 " + config.GetType().FullName + " 运行失败", ex); }
                    finally
                    {
                        // Done in finally so that changes a base config made on its view reach the
                        // real metadata even if it threw; afterwards Meta points to the full
                        // metadata.
                        if (view != meta) EntityMetaTyping.SyncBack(view, meta);
                        config.Meta = meta;
                    }
                }
                // Failures in handlers are logged and do not stop the metadata from being cached.
                try { EntityMetaConfigured?.Invoke(null, new EntityMetaEventArgs(meta)); }
                catch (Exception ex) { AppRuntime.Logger.Error("实体元数据配置事件处理失败: " + entityType.FullName, ex); }
                _building.Remove(entityType);
                // Published only now, so the lock-free fast path never returns metadata that is
                // half configured.
                _metas[entityType] = meta;
                return meta;
            }
        }

        /// <summary>
        /// 为实体类型创建其所有配置的实例（基类的在前）
        /// </summary>
        public static IList<EntityConfig> CreateConfigs(Type entityType)
        {
            var chain = new List<Type>();
            // Inserting at the front puts base types first: for Order deriving from DocBase
            // deriving from Entity, the chain is Entity, DocBase, Order.
            for (var t = entityType; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            var result = new List<EntityConfig>();
            foreach (var t in chain)
            {
                if (!ConfigsByEntity().TryGetValue(t, out var configTypes)) continue;
                foreach (var ct in configTypes)
                {
                    // The true argument allows non-public parameterless constructors; a config
                    // that cannot be created is logged as a warning and left out.
                    try { result.Add((EntityConfig)Activator.CreateInstance(ct, true)); }
                    catch (Exception ex) { AppRuntime.Logger.Warn("无法创建实体配置 " + ct.FullName + ": " + ex.Message); }
                }
            }
            return result;
        }

        private static Dictionary<Type, List<Type>> _byEntity;

        private static Dictionary<Type, List<Type>> ConfigsByEntity()
        {
            // Built once and then reused, so the grouping reflects only the config types found by
            // the first scan.
            if (_byEntity != null) return _byEntity;
            var dict = new Dictionary<Type, List<Type>>();
            foreach (var ct in GetConfigTypes())
            {
                var t = GetConfiguredType(ct);
                if (!dict.TryGetValue(t, out var list)) dict[t] = list = new List<Type>();
                list.Add(ct);
            }
            // 实体自己命名空间中的配置（映射表的配置）在前，其它模块为它写的扩展配置在后
            foreach (var t in dict.Keys.ToList())
                dict[t] = dict[t].OrderBy(ct => ct.Namespace == t.Namespace ? 0 : 1).ThenBy(ct => ct.FullName, StringComparer.Ordinal).ToList();
            // Example: for an entity in namespace A.Orders, A.Orders.OrderConfig sorts before
            // B.Ext.OrderExtConfig; within each group, ties sort by ordinal full name, so the run
            // order is stable.
            _byEntity = dict;
            return dict;
        }

        /// <summary>
        /// 程序中所有实体配置类型
        /// </summary>
        public static IList<Type> GetConfigTypes()
        {
            // Scanned once; assemblies loaded after the first call are never searched.
            if (_configTypes != null) return _configTypes;
            lock (_scanLock)
            {
                if (_configTypes != null) return _configTypes;
                var list = new List<Type>();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    // Dynamic assemblies are skipped. On a partial load failure the types that did
                    // load are still scanned, and any other failure skips that assembly.
                    if (asm.IsDynamic) continue;
                    Type[] types;
                    try { types = asm.GetTypes(); }
                    catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                    catch { continue; }
                    foreach (var t in types)
                    {
                        // Only concrete, closed types that derive from EntityConfig<T> at some
                        // level qualify; a direct EntityConfig subclass has no configured type and
                        // is left out.
                        if (t.IsAbstract || t.ContainsGenericParameters || !typeof(EntityConfig).IsAssignableFrom(t)) continue;
                        if (GetConfiguredType(t) != null) list.Add(t);
                    }
                }
                _configTypes = list;
                return list;
            }
        }

        /// <summary>
        /// 所有有配置的实体类型
        /// </summary>
        public static IEnumerable<Type> GetConfiguredEntityTypes() => GetConfigTypes().Select(GetConfiguredType).Distinct();

        private static Type GetConfiguredType(Type configType)
        {
            for (var t = configType; t != null; t = t.BaseType)
            {
                // Walks up the base types to the closed EntityConfig<T> and returns T, e.g.
                // OrderConfig : EntityConfig<Order> gives Order; returns null when there is no
                // such base.
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(EntityConfig<>))
                    return t.GetGenericArguments()[0];
            }
            return null;
        }
    }

    /// <summary>
    /// 实体元数据事件的参数
    /// </summary>
    public class EntityMetaEventArgs : EventArgs
    {
        public EntityMetaEventArgs(EntityMeta meta) { this.Meta = meta; }

        /// <summary>实体元数据</summary>
        public EntityMeta Meta { get; }
    }

    /// <summary>
    /// 实体 <typeparamref name="TEntity"/> 的配置：在 ConfigMeta 中配置表映射
    /// </summary>
    public abstract class EntityConfig<TEntity> : EntityConfig
    {
        /// <summary>视图映射的查询起点（同 <see cref="CYVIVO.MetaModel.Query"/>）</summary>
        protected static class Query
        {
            public static CYVIVO.Domain.IEntityQueryer<T> From<T>() where T : CYVIVO.Domain.Entity => CYVIVO.MetaModel.Query.From<T>();
            public static TableQuery Table(string tableName) => CYVIVO.MetaModel.Query.Table(tableName);
        }

        public override Type EntityType => typeof(TEntity);

        /// <summary>
        /// 正在配置的实体元数据（可用 p =&gt; p.Xxx 指定属性）
        /// </summary>
        public new EntityMeta<TEntity> Meta => base.Meta as EntityMeta<TEntity>;

        /// <summary>
        /// 映射到数据表
        /// </summary>
        protected EntityMeta MapTable(string tableName) => this.Meta.MapTable(tableName);

        /// <summary>
        /// 映射到视图
        /// </summary>
        protected EntityMeta MapView(string viewSql) => this.Meta.MapView(viewSql);

        /// <summary>
        /// 映射所有属性
        /// </summary>
        protected EntityMeta MapAllProperties() => this.Meta.MapAllProperties();

        /// <summary>
        /// 实体 <typeparamref name="T"/> 的查询（视图映射用：Meta.MapView(() =&gt; From&lt;T&gt;().Where(...))）
        /// </summary>
        protected static CYVIVO.Domain.IEntityQueryer<T> From<T>() where T : CYVIVO.Domain.Entity => CYVIVO.Domain.DB.Query<T>();

        /// <summary>多语言：文本在当前语言文化下的译文（同 <c>text.L10N()</c>）</summary>
        protected static string L10N(string text) => text.L10N();

        /// <summary>多语言格式化（同 <c>format.L10nFormat(args)</c>）</summary>
        protected static string L10nFormat(string format, params object[] args) => format.L10nFormat(args);
    }
}
