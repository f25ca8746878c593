/*
 * Finds submit-event handler classes by reflection and runs them for an entity's runtime type.
 * Handler types are scanned once from loaded assemblies that are the platform assembly or
 * reference it. For each entity type, the matching handlers are then resolved, ordered base-first,
 * created once and cached. GetSubmittingEvents and GetSubmittedEvents give the list to an outside
 * caller and switch the matching Dispatch method off for good, so handlers run through one path
 * only. UpdateSubmitVersion and Reset drop cached results so that a changed Filter or newly loaded
 * assemblies take effect.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CYVIVO.Data.DbMigration;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 实体提交事件的容器与分发器（静态入口：SubmitEventContainer.Instance）。
    /// 第一次使用时在已加载的程序集中找出全部 OnSubmitting&lt;T&gt;/OnSubmitted&lt;T&gt; 处理类，
    /// 按实体类型（含基类）给出处理类的实例。
    ///
    /// 保存实体的一方（RepositoryDataProvider）这样调用：
    ///   保存前：先触发自己的 Submitting 静态事件，再调用 SubmitEventContainer.Instance.DispatchSubmitting(args)；
    ///   保存后：先触发自己的 Submitted 静态事件，再调用 SubmitEventContainer.Instance.DispatchSubmitted(args)。
    /// 若模块的拦截器（如 Mda 的 EntitySubmitInterceptor）已在静态事件中通过 GetSubmittingEvents/GetSubmittedEvents
    /// 分发处理类，Dispatch* 不再重复分发；数据库迁移中（DbMigration.IsRuning）与拦截器一样不分发。
    /// </summary>
    public class SubmitEventContainer
    {
        /// <summary>
        /// 全局实例
        /// </summary>
        public static SubmitEventContainer Instance { get; } = new SubmitEventContainer();

        /// <summary>
        /// Serializes the handler-type scan, so concurrent first callers produce one scan.
        /// </summary>
        private readonly object _scanLock = new object();
        /// <summary>
        /// Null until the first scan and again after Reset; otherwise holds concrete, closed
        /// classes implementing either handler interface.
        /// </summary>
        private List<Type> _handlerTypes;
        /// <summary>
        /// One instance per handler class, created lazily and shared by every entity type and both
        /// events.
        /// </summary>
        private readonly ConcurrentDictionary<Type, object> _handlers = new ConcurrentDictionary<Type, object>();
        /// <summary>
        /// Per concrete entity type, the ordered handler array; entries are dropped by
        /// UpdateSubmitVersion.
        /// </summary>
        private readonly ConcurrentDictionary<Type, ISubmitting[]> _submitting = new ConcurrentDictionary<Type, ISubmitting[]>();
        private readonly ConcurrentDictionary<Type, ISubmitted[]> _submitted = new ConcurrentDictionary<Type, ISubmitted[]>();
        /// <summary>
        /// Set once an interceptor asks for handlers and never cleared in this class, so from then
        /// on the matching Dispatch method returns at once.
        /// </summary>
        private volatile bool _submittingIntercepted, _submittedIntercepted;

        /// <summary>
        /// 处理类是否启用（参数：实体类型、处理类类型）；为空时全部启用。修改后调用 <see cref="UpdateSubmitVersion"/>。
        /// </summary>
        public Func<Type, Type, bool> Filter { get; set; }

        /// <summary>
        /// 实体类型提交前要调用的处理类，基类的处理类在前
        /// </summary>
        public IReadOnlyList<ISubmitting> GetSubmittingEvents(Type entityType)
        {
            // The flag is set before the lookup, so even a call with a null type that throws still
            // disables DispatchSubmitting.
            _submittingIntercepted = true;
            return this.FindSubmitting(entityType);
        }

        /// <summary>
        /// 实体类型提交后要调用的处理类，基类的处理类在前
        /// </summary>
        public IReadOnlyList<ISubmitted> GetSubmittedEvents(Type entityType)
        {
            _submittedIntercepted = true;
            return this.FindSubmitted(entityType);
        }

        /// <summary>
        /// 实体类型的事件配置改变：下次提交时重新取该类型（及其子类型）的处理类
        /// </summary>
        public void UpdateSubmitVersion(Type entityType)
        {
            // A null type clears every cached entry; otherwise each key that is the type or
            // derives from it is removed, e.g. passing A clears A and B : A. ToList snapshots the
            // keys before removal.
            foreach (var key in _submitting.Keys.Where(k => entityType == null || entityType.IsAssignableFrom(k)).ToList())
                _submitting.TryRemove(key, out _);
            foreach (var key in _submitted.Keys.Where(k => entityType == null || entityType.IsAssignableFrom(k)).ToList())
                _submitted.TryRemove(key, out _);
        }

        /// <summary>
        /// 重新扫描程序集（新加载了含处理类的程序集时）
        /// </summary>
        public void Reset()
        {
            // Taking the lock makes the reset wait for any scan in progress, so that scan's result
            // is discarded rather than kept.
            lock (_scanLock) _handlerTypes = null;
            _handlers.Clear();
            this.UpdateSubmitVersion(null);
        }

        /// <summary>
        /// 调用实体的提交前处理类（实体类型标记了 [IgnoreSubmitting] 时或数据库迁移中不调用）
        /// </summary>
        public void DispatchSubmitting(EntitySubmittingEventArgs e)
        {
            if (e == null) throw new ArgumentNullException(nameof(e));
            // e.Entity needs no null check here, because the args constructor rejects null.
            if (_submittingIntercepted || DbMigration.IsRuning) return;
            var type = e.Entity.GetType();
            // Checked on the exact runtime type with inherit false, so a subclass of a marked type
            // still gets its handlers.
            if (type.IsDefined(typeof(IgnoreSubmittingAttribute), false)) return;
            foreach (var handler in this.FindSubmitting(type))
                handler.Invoke(e);
        }

        /// <summary>
        /// 调用实体的提交后处理类（实体类型标记了 [IgnoreSubmitted] 时或数据库迁移中不调用）
        /// </summary>
        public void DispatchSubmitted(EntitySubmittedEventArgs e)
        {
            if (e == null) throw new ArgumentNullException(nameof(e));
            if (_submittedIntercepted || DbMigration.IsRuning) return;
            var type = e.Entity.GetType();
            if (type.IsDefined(typeof(IgnoreSubmittedAttribute), false)) return;
            foreach (var handler in this.FindSubmitted(type))
                handler.Invoke(e);
        }

        private ISubmitting[] FindSubmitting(Type entityType)
        {
            if (entityType == null) throw new ArgumentNullException(nameof(entityType));
            // GetOrAdd may run the factory more than once under contention, but instances come
            // from _handlers, so the same handler objects are returned either way.
            return _submitting.GetOrAdd(entityType, t => this.Find(t, typeof(OnSubmitting<>)).Cast<ISubmitting>().ToArray());
        }

        private ISubmitted[] FindSubmitted(Type entityType)
        {
            if (entityType == null) throw new ArgumentNullException(nameof(entityType));
            return _submitted.GetOrAdd(entityType, t => this.Find(t, typeof(OnSubmitted<>)).Cast<ISubmitted>().ToArray());
        }

        private IEnumerable<object> Find(Type entityType, Type openBase)
        {
            // Pairs each matching handler with the inheritance depth of the type it handles, for
            // base-first ordering.
            var result = new List<(int depth, Type type)>();
            foreach (var handlerType in this.GetHandlerTypes())
            {
                var handled = GetHandledType(handlerType, openBase);
                // A handler applies when its T is the entity type, one of its base classes, or an
                // interface it implements.
                if (handled == null || !handled.IsAssignableFrom(entityType)) continue;
                if (this.Filter != null && !this.Filter(entityType, handlerType)) continue;
                result.Add((Depth(handled), handlerType));
            }

            // Shallower handled types run first, e.g. a handler for a base class before one for
            // its subclass; ties break by full name, compared ordinally, for a stable order.
            // Instances are created with non-public constructors allowed.
            return result
                .OrderBy(r => r.depth)
                .ThenBy(r => r.type.FullName, StringComparer.Ordinal)
                .Select(r => _handlers.GetOrAdd(r.type, t => Activator.CreateInstance(t, true)))
                .ToList();
        }

        private static int Depth(Type type)
        {
            int depth = 0;
            // Counts the type and each of its bases: object gives 1, a class derived directly from
            // object gives 2, and an interface gives 1 because it has no base type, so interface
            // handlers sort first.
            for (var t = type; t != null; t = t.BaseType) depth++;
            return depth;
        }

        /// <summary>
        /// 处理类继承的 OnSubmitting&lt;T&gt;/OnSubmitted&lt;T&gt; 中的 T
        /// </summary>
        private static Type GetHandledType(Type handlerType, Type openBase)
        {
            for (var t = handlerType.BaseType; t != null; t = t.BaseType)
            {
                // Walks the base chain to the first closed OnSubmitting<> or OnSubmitted<>. If T
                // is still an open generic parameter, null is returned and the handler is skipped.
                if (t.IsGenericType && t.GetGenericTypeDefinition() == openBase)
                    return t.GetGenericArguments()[0].IsGenericParameter ? null : t.GetGenericArguments()[0];
            }
            return null;
        }

        private List<Type> GetHandlerTypes()
        {
            // Double-checked read: a finished list is returned without locking; otherwise the scan
            // runs under the lock and checks again.
            var types = _handlerTypes;
            if (types != null) return types;
            lock (_scanLock)
            {
                if (_handlerTypes != null) return _handlerTypes;
                var platform = typeof(SubmitEventContainer).Assembly;
                var platformName = platform.GetName().Name;
                var list = new List<Type>();
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (assembly.IsDynamic) continue;
                    // Only the platform assembly and assemblies that reference it directly are
                    // scanned; handler classes in assemblies that reach it only indirectly are not
                    // found.
                    if (assembly != platform && !assembly.GetReferencedAssemblies().Any(a => a.Name == platformName)) continue;
                    foreach (var type in GetTypesSafely(assembly))
                    {
                        // Abstract and open generic classes cannot be created by Activator, so
                        // only concrete, closed classes are kept.
                        if (type == null || !type.IsClass || type.IsAbstract || type.ContainsGenericParameters) continue;
                        if (typeof(ISubmitting).IsAssignableFrom(type) || typeof(ISubmitted).IsAssignableFrom(type))
                            list.Add(type);
                    }
                }
                // The field is set only after the list is complete, so lock-free readers never see
                // a partial list.
                return _handlerTypes = list;
            }
        }

        private static IEnumerable<Type> GetTypesSafely(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exc)
            {
                // When some types fail to load, the ones that did load are still scanned instead
                // of skipping the whole assembly.
                return exc.Types.Where(t => t != null);
            }
        }
    }
}
