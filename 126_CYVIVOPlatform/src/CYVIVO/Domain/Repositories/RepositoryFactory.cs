/*
 * Resolves and caches one repository per entity type, and is the static entry point for saving,
 * deleting, batch inserting, loading and querying entities. Find caches the result of
 * CreateRepository. CreateRepository scans loaded assemblies once for repository classes, then
 * picks a repository written for the entity, else the closest generic repository by namespace,
 * else the default EntityRepository<>. Save, Delete and BatchInsert hand entities to EntitySaver,
 * while the load and query helpers go through the repository that Find returns. A module
 * initializer fills the validation and entity data hooks with delegates that call back into Find
 * and the SQL loading types.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using CYVIVO.Data;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain.Query;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 仓库工厂：为实体类型找到仓库（专门为它写的仓库，或与它同命名空间的泛型仓库，否则默认仓库），
    /// 以及保存、删除、按主键取实体的入口
    /// </summary>
    public static class RepositoryFactory
    {
        /// <summary>
        /// One repository per entity type, shared by all threads; whatever CreateRepository returns
        /// first for a type is kept for the life of the process.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, EntityRepository> _repositories = new ConcurrentDictionary<Type, EntityRepository>();
        private static readonly object _scanLock = new object();
        /// <summary>
        /// Filled once by RepositoryTypes and never refreshed, so repository classes in assemblies
        /// loaded after the first scan are not found.
        /// </summary>
        private static List<Type> _repositoryTypes;

        /// <summary>
        /// 实体类型的仓库
        /// </summary>
        public static EntityRepository Find(Type entityType)
        {
            if (entityType == null) throw new ArgumentNullException(nameof(entityType));
            // GetOrAdd may run CreateRepository more than once for the same type under contention,
            // but only one instance is stored and returned to every caller.
            return _repositories.GetOrAdd(entityType, CreateRepository);
        }

        /// <summary>
        /// 实体类型的仓库
        /// </summary>
        public static EntityRepository Find<TEntity>() where TEntity : Entity => Find(typeof(TEntity));

        /// <summary>
        /// 具体类型的仓库实例
        /// </summary>
        public static TRepository Concrete<TRepository>() where TRepository : EntityRepository
        {
            // Builds a fresh instance on every call, with non-public constructors allowed; it is
            // not cached, not proxied, and WithType is not applied, unlike Find.
            var repo = (TRepository)Activator.CreateInstance(typeof(TRepository), true);
            return repo;
        }

        private static IList<Type> RepositoryTypes()
        {
            // Double-checked: the unlocked read skips the lock once the scan is done, and the
            // second check inside the lock stops two threads from scanning twice.
            if (_repositoryTypes != null) return _repositoryTypes;
            lock (_scanLock)
            {
                if (_repositoryTypes != null) return _repositoryTypes;
                var list = new List<Type>();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    // Dynamic assemblies are skipped because their types cannot be listed this
                    // way.
                    if (asm.IsDynamic) continue;
                    Type[] types;
                    // When some types fail to load, the ones that did load are still used; any
                    // other failure skips the whole assembly.
                    try { types = asm.GetTypes(); }
                    catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                    catch { continue; }
                    // Open generic repositories stay in the list because step 2 of
                    // CreateRepository closes them; only the default EntityRepository<> is left
                    // out, since step 3 uses it directly.
                    list.AddRange(types.Where(t => t.IsClass && !t.IsAbstract && typeof(EntityRepository).IsAssignableFrom(t)
                        && t != typeof(EntityRepository<>)));
                }
                _repositoryTypes = list;
                return list;
            }
        }

        /// <summary>
        /// Walks up the base types to the first closed EntityRepository&lt;X&gt; and returns X; for
        /// example, OrderRepository : EntityRepository&lt;Order&gt; gives Order. Open generics give
        /// null, and other repositories fall back to the name rule.
        /// </summary>
        private static Type RepositoryEntityType(Type repositoryType)
        {
            for (var t = repositoryType; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(EntityRepository<>)) return t.GetGenericArguments()[0];
            if (repositoryType.ContainsGenericParameters) return null;
            return ConventionEntityType(repositoryType);
        }

        private static readonly ConcurrentDictionary<Type, Type> _conventions = new ConcurrentDictionary<Type, Type>();

        /// <summary>
        /// 非泛型仓库按类名对应的实体类型：XxxRepository 对应 Xxx（同命名空间优先）
        /// </summary>
        internal static Type ConventionEntityType(Type repositoryType)
        {
            return _conventions.GetOrAdd(repositoryType, rt =>
            {
                // "OrderRepository" becomes "Order"; a name without the suffix is used whole.
                var name = rt.Name.EndsWith("Repository") ? rt.Name.Substring(0, rt.Name.Length - "Repository".Length) : rt.Name;
                Type[] types;
                types = rt.Assembly.GetTypesSafely().ToArray();
                var candidates = types.Where(t => t.Name == name && typeof(Entity).IsAssignableFrom(t)).ToList();
                // A match in the repository's own namespace wins; otherwise the first match in the
                // assembly; null when none. The answer, including null, is cached per repository
                // type.
                return candidates.FirstOrDefault(t => t.Namespace == rt.Namespace) ?? candidates.FirstOrDefault();
            });
        }

        /// <summary>
        /// Only called from Find, so each entity type is resolved once; the steps below run in
        /// order and stop at the first repository found.
        /// </summary>
        private static EntityRepository CreateRepository(Type entityType)
        {
            var types = RepositoryTypes();
            // 1. 专门为该实体写的仓库
            var exact = types.Where(t => !t.ContainsGenericParameters && RepositoryEntityType(t) == entityType).ToList();
            if (exact.Count > 0)
            {
                // With several exact matches, the one named after the entity wins, e.g.
                // OrderRepository for Order; otherwise the first found in scan order.
                var chosen = exact.FirstOrDefault(t => t.Name == entityType.Name + "Repository") ?? exact[0];
                return WithType(NewRepository(chosen), entityType);
            }
            // 2. 命名空间最接近的泛型仓库
            var ns = entityType.Namespace ?? string.Empty;
            // Only generic repositories whose namespace equals the entity's namespace or encloses
            // it qualify. For an entity in A.B.C, a generic in A.B is tried before one in A, and
            // ties are broken by full name.
            var generic = types.Where(t => t.IsGenericTypeDefinition && t.GetGenericArguments().Length == 1
                    && t.Namespace != null && (ns == t.Namespace || ns.StartsWith(t.Namespace + ".")))
                .OrderByDescending(t => t.Namespace.Length)
                .ThenBy(t => t.FullName);
            foreach (var g in generic)
            {
                try
                {
                    // MakeGenericType throws ArgumentException when the entity does not meet the
                    // generic's constraints; the catch moves on to the next candidate.
                    var closed = g.MakeGenericType(entityType);
                    return WithType(NewRepository(closed), entityType);
                }
                catch (ArgumentException) { }
            }
            // 3. 基类的专门仓库的数据提供程序也适用于派生类：使用默认仓库
            return WithType(NewRepository(typeof(EntityRepository<>).MakeGenericType(entityType)), entityType);
        }

        /// <summary>
        /// 仓库的实例；桌面客户端（数据门户为 Remote）中是数据门户的代理，公开的虚方法（取数、保存）在服务器执行
        /// </summary>
        private static EntityRepository NewRepository(Type repositoryType)
            => CYVIVO.DataPortal.DataPortalProxy.IsRemote
                ? (EntityRepository)CYVIVO.DataPortal.DataPortalProxy.Create(repositoryType, null)
                : (EntityRepository)Activator.CreateInstance(repositoryType, true);

        /// <summary>
        /// An entity type the repository already holds is kept; only an empty one is filled in.
        /// </summary>
        private static EntityRepository WithType(EntityRepository repository, Type entityType)
        {
            if (repository._entityType == null) repository._entityType = entityType;
            return repository;
        }

        /// <summary>保存实体（先验证），返回该实体</summary>
        public static Entity Save(Entity entity)
        {
            // The true argument asks EntitySaver to validate before saving.
            EntitySaver.Save(entity, true);
            return entity;
        }

        /// <summary>保存实体（先验证）；Single 时只保存实体本身，不保存其子列表</summary>
        public static Entity Save(Entity entity, EntitySaveType saveType)
        {
            // Any save type other than Single also saves the child lists.
            EntitySaver.Save(entity, true, saveType != EntitySaveType.Single);
            return entity;
        }

        /// <summary>保存实体、列表或实体集合（先验证），返回所保存的对象</summary>
        public static object Save(object entityOrList)
        {
            EntitySaver.Save(entityOrList, true);
            return entityOrList;
        }

        /// <summary>保存实体（先验证）</summary>
        public static void Save<T>(T entity) where T : Entity => EntitySaver.Save(entity, true);

        /// <summary>保存多个实体</summary>
        public static void Save<T>(IEnumerable<T> entities) where T : Entity => EntitySaver.Save(entities.Cast<Entity>().ToList(), true);

        /// <summary>保存，不验证</summary>
        public static void SaveIngoreValidations(object entityOrList) => EntitySaver.Save(entityOrList, false);

        /// <summary>批量保存</summary>
        public static void BatchSave(object entityOrList) => EntitySaver.Save(entityOrList, true);

        /// <summary>批量插入新实体；callOnSave 为 false 时不通知批量插入的订阅者</summary>
        public static void BatchInsert(object entities, bool callOnSave = true)
        {
            // An EntityList is used as is; any other sequence is copied into a new list typed
            // after its first entity's runtime type, and items that are not entities are dropped.
            var list = entities as EntityList;
            if (list == null && entities is System.Collections.IEnumerable en)
            {
                var items = en.OfType<Entity>().ToList();
                if (items.Count == 0) return;
                list = EntityList.CreateList(items[0].GetType());
                foreach (var e in items) list.Add(e);
            }
            if (list == null || list.Count == 0) return;
            // Every entity is marked New so the saver inserts it, even one already stored;
            // validation is then skipped.
            foreach (Entity e in list) if (e.PersistenceStatus != PersistenceStatus.New) e.MarkNew();
            EntitySaver.Save(list, false);
            // Subscribers are reached through the data provider of the repository for the list's
            // entity type.
            if (callOnSave) Find(list.EntityType).DataProvider.OnBatchInserted(new BatchInsertedEventArgs(list));
        }

        /// <summary>批量插入新实体</summary>
        public static void BatchInsert<T>(IEnumerable<T> entities) where T : Entity
        {
            // An EntityList goes straight through, so it is not copied into a new list.
            if (entities is EntityList el) { BatchInsert((object)el); return; }
            BatchInsert((object)new EntityList<T>(entities));
        }

        /// <summary>批量插入新实体：每批不超过 batchSize 个，逐批插入（batchSize 不大于 0 时一次插入）</summary>
        public static void BatchInsert<T>(IEnumerable<T> entities, int batchSize) where T : Entity
        {
            if (entities == null) return;
            if (batchSize <= 0) { BatchInsert(entities); return; }
            // Each batch is a separate insert and raises its own batch-inserted notification; e.g.
            // 250 entities with batchSize 100 become several inserts of at most 100 each.
            foreach (var batch in DataProcessEx.Split(entities, batchSize)) BatchInsert((object)new EntityList<T>(batch));
        }

        /// <summary>删除实体</summary>
        public static void Delete(Entity entity) => EntitySaver.Delete(entity);

        /// <summary>按主键取实体</summary>
        public static T GetById<T>(object id, EagerLoadOptions eagerLoad = null) where T : Entity => (T)Find(typeof(T)).GetById(id, eagerLoad);

        /// <summary>按主键取实体</summary>
        public static T Get<T>(object id, EagerLoadOptions eagerLoad = null) where T : Entity => GetById<T>(id, eagerLoad);

        /// <summary>所有实体（实体自己的仓库重写了 GetAll 时由它给出，如内存中的配置项）</summary>
        public static EntityList<T> GetAll<T>(PagingInfo paging = null, EagerLoadOptions eagerLoad = null) where T : Entity
        {
            var repository = Find(typeof(T));
            // The public GetAll is looked up on the repository's runtime type; if it is declared
            // anywhere but EntityRepository, the repository has overridden it and supplies the
            // data itself. Otherwise a plain query runs with the same paging and eager loading.
            if (repository.GetType().GetMethod(nameof(EntityRepository.GetAll)).DeclaringType != typeof(EntityRepository))
                return (EntityList<T>)repository.GetAll(paging, eagerLoad);
            return Query<T>().ToList(paging, eagerLoad);
        }

        /// <summary>实体查询</summary>
        public static IEntityQueryer<T> Query<T>() where T : Entity => new EntityQueryer<T>(Find(typeof(T)));

        /// <summary>从服务容器取服务</summary>
        public static T Resolve<T>() => AppRuntime.Service.Resolve<T>();

        /// <summary>
        /// 接入实体的加载、主键生成与仓库查找（程序集加载时）
        /// </summary>
        [ModuleInitializer]
        internal static void InstallHooks()
        {
            // Every config of the type gets the type's metadata before it adds its rules to the
            // declarer.
            Validation.ValidationDataHooks.DeclareRules = (type, declarer) =>
            {
                foreach (var config in CYVIVO.MetaModel.EntityConfig.CreateConfigs(type))
                {
                    config.Meta = CYVIVO.MetaModel.EntityConfig.GetMeta(type);
                    config.RunAddValidations(declarer);
                }
            };
            // Counts rows whose values match the entity in every given property. No table or no
            // properties means no duplicate.
            Validation.ValidationDataHooks.ExistsDuplicate = (entity, properties) =>
            {
                var table = DbTable.For(entity.GetType());
                if (table == null || properties == null || properties.Count == 0) return false;
                var query = new SqlQuery(entity.GetType());
                foreach (var p in properties)
                {
                    var column = query.Translator.ColumnOf(query.Main, p.Name);
                    var value = p is IRefIdProperty ? entity.GetProperty(p) : entity.GetProperty(p);
                    // A reference id of 0 stored as a double means no reference, so it is compared
                    // as IS NULL.
                    if (value is double d && d == 0 && p is IRefIdProperty) value = null;
                    query.AddWhereSql(value == null ? column + " IS NULL" : column + " = " + query.Context.AddParameter(value));
                }
                // When the entity already has an id, its own row is excluded, so a saved entity is
                // not a duplicate of itself.
                if (entity.HasId && table.PrimaryKey != null)
                    query.AddWhereSql(query.Main.Alias + "." + DbTable.Quote(table.PrimaryKey.Name) + " <> " + query.Context.AddParameter(entity.GetId()));
                return EntityLoader.Count(Find(entity.GetType()), query) > 0;
            };
            // Returns how many rows of the owner type refer to the id; 0 when the property has no
            // column or the owner maps to a view.
            Validation.ValidationDataHooks.CountReferences = (refIdProperty, id) =>
            {
                var table = DbTable.For(refIdProperty.OwnerType);
                var column = table?.FindColumn(refIdProperty);
                if (column == null || table.IsView) return 0;
                var query = new SqlQuery(refIdProperty.OwnerType);
                query.AddWhereSql(query.Main.Alias + "." + DbTable.Quote(column.Name) + " = " + query.Context.AddParameter(id));
                return EntityLoader.Count(Find(refIdProperty.OwnerType), query);
            };
            EntityDataHooks.GetRepository = t => Find(t);
            EntityDataHooks.LoadById = (t, id) => Find(t).GetById(id);
            // Returns null, leaving id creation to the entity, for string or Guid keys, for types
            // without a table or mapped to a view, and when the sequence call fails.
            EntityDataHooks.GenerateId = t =>
            {
                var keyType = PropertyKinds.KeyType(t);
                if (keyType == typeof(string) || keyType == typeof(Guid)) return null;
                var table = DbTable.For(t);
                if (table == null || table.IsView) return null;
                try { return IdGenerator.Next(t); }
                catch (Exception ex)
                {
                    // 数据库不可用时由实体在进程内生成
                    AppRuntime.Logger.Warn("主键序列不可用，改在进程内生成：" + ex.Message);
                    return null;
                }
            };
            // Lazily loads a child list for one parent. It returns an empty list of the property's
            // type when the child type has no parent reference to this parent or no table.
            EntityDataHooks.LoadChildren = (parent, lp) =>
            {
                var parentRef = EntityLoader.ParentRefOf(lp.ItemType, parent.GetType());
                var list = EntityList.CreateList(lp.PropertyType, lp.ItemType);
                if (parentRef == null || DbTable.For(lp.ItemType) == null) return list;
                var children = EntityLoader.LoadChildren(lp.ItemType, parentRef, new List<object> { parent.GetId() }, null, 0);
                // The loader groups children by parent id; with a single parent id the groups are
                // just flattened.
                var items = children.Values.SelectMany(x => x).ToList();
                foreach (var c in items)
                {
                    // 预先放入父实体，使列表设置父实体时不把子实体标记为已修改
                    if (parentRef.RefEntityProperty != null) c.LoadProperty(parentRef.RefEntityProperty, parent);
                    list.Add(c);
                    // Marked saved only after Add, so children that were just loaded count as
                    // unchanged and a later save does not write them back.
                    c.MarkSaved();
                }
                return list;
            };
        }
    }

    /// <summary>
    /// 实体 <typeparamref name="TEntity"/> 的仓库操作
    /// </summary>
    public static class RepositoryFactory<TEntity> where TEntity : Entity
    {
        /// <summary>实体的仓库</summary>
        public static EntityRepository Repository => RepositoryFactory.Find(typeof(TEntity));

        /// <summary>实体的全部数据</summary>
        public static EntityList<TEntity> EntityList => RepositoryFactory.GetAll<TEntity>();

        /// <summary>保存实体</summary>
        public static void Save(TEntity entity) => RepositoryFactory.Save(entity);

        /// <summary>保存一组实体（含列表中已移除的实体）</summary>
        public static void Save(IEnumerable<TEntity> entities)
        {
            if (entities == null) return;
            // An EntityList goes to the object overload so it is saved as a list; any other
            // sequence goes to the per-entity overload.
            if (entities is EntityList list) { RepositoryFactory.Save((object)list); return; }
            RepositoryFactory.Save(entities);
        }
    }

    /// <summary>
    /// 仓库工厂的简写
    /// </summary>
    public static class RF
    {
        /// <summary>
        /// Each member forwards to RepositoryFactory with the same arguments, except Resolve and
        /// Services, which read AppRuntime.Service directly.
        /// </summary>
        public static EntityRepository Find<TEntity>() where TEntity : Entity => RepositoryFactory.Find(typeof(TEntity));
        public static EntityRepository Find(Type entityType) => RepositoryFactory.Find(entityType);
        public static T GetById<T>(object id, EagerLoadOptions loadOption = null) where T : Entity => RepositoryFactory.GetById<T>(id, loadOption);
        public static EntityList<T> GetAll<T>(PagingInfo paging = null, EagerLoadOptions eagerLoad = null) where T : Entity => RepositoryFactory.GetAll<T>(paging, eagerLoad);
        public static IEntityQueryer<T> Query<T>() where T : Entity => RepositoryFactory.Query<T>();
        public static void Save(Entity entity) => RepositoryFactory.Save(entity);
        public static void Save(object entityOrList) => RepositoryFactory.Save(entityOrList);
        public static void Save<T>(T entity) where T : Entity => RepositoryFactory.Save(entity);
        public static void Save<T>(IEnumerable<T> entities) where T : Entity => RepositoryFactory.Save(entities);
        public static void Delete(Entity entity) => RepositoryFactory.Delete(entity);
        public static T Resolve<T>() => AppRuntime.Service.Resolve<T>();
        /// <summary>服务容器（同 AppRuntime.Service）</summary>
        public static CYVIVO.Services.ServiceContainer Services => AppRuntime.Service;
    }
}
