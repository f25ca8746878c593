/*
 * Base for domain entities whose fields are held as managed property values. Each entity keeps a
 * persistence status that edits move from Unchanged to Modified, and it keeps reference ids in
 * step with cached referenced entities. Referenced entities and child lists load lazily through
 * the static delegates in EntityDataHooks; the data layer sets these, and a DataHookScope can
 * replace them for one async flow. Lazy loading stops while the entity itself is being serialized
 * or deserialized, and while the current thread holds SuppressLazyLoad, so only parts already
 * loaded are written or read. Unset ids come from the GenerateId hook or from an in-process
 * time-based counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 实体的持久化状态。同义的名称取相同的值。
    /// </summary>
    public enum PersistenceStatus
    {
        /// <summary>未修改（与数据库一致）</summary>
        Unchanged = 0,
        /// <summary>
        /// Aliases share the number of their main member, so parsing any alias yields the same
        /// value, and a switch cannot list two aliases of one value as separate cases.
        /// </summary>
        Saved = 0, Clean = 0, clean = 0, Original = 0, Normal = 0, Persisted = 0, Persistent = 0, NOCHANGED = 0,
        NoChanged = 0, Unchaged = 0, Unmodified = 0, None = 0,
        /// <summary>已修改</summary>
        Modified = 1,
        Updated = 1, Update = 1, UPDATED = 1, Modify = 1, Changed = 1, Dirty = 1,
        /// <summary>新建，未保存</summary>
        New = 2,
        Newly = 2, Added = 2, Add = 2, Insert = 2, Inserted = 2, NEW = 2, Create = 2, Created = 2,
        Transient = 2,
        /// <summary>标记为删除</summary>
        Deleted = 3,
        Delete = 3, DELETE = 3, DELETED = 3, Removed = 3, Remove = 3, ToRemove = 3, Discarded = 3, DeletedFromDatabase = 3,
    }

    /// <summary>
    /// 实体接口
    /// </summary>
    public interface IEntity : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>主键</summary>
        object Id { get; set; }
        /// <summary>持久化状态</summary>
        PersistenceStatus PersistenceStatus { get; set; }
        /// <summary>读取托管属性</summary>
        object GetProperty(IManagedProperty property);
        /// <summary>设置托管属性</summary>
        object SetProperty(IManagedProperty property, object value, ManagedPropertyChangedSource source = ManagedPropertyChangedSource.FromProperty);
        /// <summary>所在的父实体（子实体时）</summary>
        Entity ParentEntity { get; }
    }

    /// <summary>
    /// 带启用状态的实体
    /// </summary>
    public interface IStateEntity
    {
        /// <summary>
        /// Implemented by entities that carry an enable state; several State names share one
        /// number, so compare values, not names.
        /// </summary>
        State State { get; set; }
    }

    /// <summary>
    /// 启用状态（同义的名称取相同的值）
    /// </summary>
    public enum State
    {
        [Label("可用")]
        Enable = 0,
        /// <summary>
        /// Every name on this line equals Enable (0), as do Normal, Activated and Existing below.
        /// </summary>
        Enabled = 0, Active = 0, Available = 0, Valid = 0, Effective = 0, Actived = 0, Activited = 0, Using = 0, Usable = 0, 可用 = 0, 生效 = 0, Online = 0,
        /// <summary>正常（可用）</summary>
        Normal = 0,
        /// <summary>已激活（可用）</summary>
        Activated = 0,
        [Label("禁用")]
        Disable = 1,
        Disabled = 1, Unavailable = 1, Inactive = 1, Invalid = 1, DisEnable = 1, Deactived = 1, Unused = 1, 禁用 = 1, 无效 = 1,
        /// <summary>关闭（禁用）</summary>
        Off = 1,
        /// <summary>同 Disable 的其它写法：未激活、停用、作废（不再使用，记录保留）</summary>
        DisAble = 1, Deactive = 1, Unactived = 1, Inactivated = 1, Forbidden = 1, Obsolete = 1, Obsoleted = 1, Discontinued = 1,
        /// <summary>已删除（逻辑删除，记录保留）</summary>
        [Label("已删除")]
        Deleted = 2,
        /// <summary>同 Deleted</summary>
        Delete = 2, Removed = 2,
        /// <summary>存在（未删除，可用）</summary>
        Existing = 0,
        /// <summary>草稿：新建、填写中，尚未生效</summary>
        [Label("草稿")]
        Draft = 3,
        /// <summary>
        /// These are all Draft (3); this is unrelated to PersistenceStatus.New, which is 2 in a
        /// different enum.
        /// </summary>
        FormFilling = 3, Created = 3, Edit = 3, New = 3,
        /// <summary>待处理</summary>
        [Label("待处理")]
        Pending = 4,
        /// <summary>已发布（如流程定义）</summary>
        [Label("已发布")]
        Released = 5,
        /// <summary>临时</summary>
        [Label("临时")]
        Temporality = 6,
        /// <summary>不受管理</summary>
        [Label("不受管理")]
        Unmanage = 7,
        /// <summary>无状态</summary>
        [Label("无状态")]
        NoState = 8,
    }

    /// <summary>
    /// 加载引用实体、子列表与生成主键的接入点：由数据层在启动时填写。
    /// 未填写时引用实体只能由 SetRefEntity 设置，子列表为空列表，主键在进程内生成。
    /// </summary>
    public static class EntityDataHooks
    {
        /// <summary>按实体类型与主键加载一个实体（找不到时返回 null）</summary>
        public static Func<Type, object, Entity> LoadById
        {
            // An active DataHookScope in the current async flow wins even when its value is null.
            // The setter writes only the process-wide fallback, so an assignment made inside a
            // scope is seen only after that scope ends.
            get { var scope = DataHookScope.Current; return scope != null ? scope.LoadById : _LoadById; }
            set { _LoadById = value; }
        }
        private static Func<Type, object, Entity> _LoadById;

        /// <summary>加载父实体的子列表：参数为父实体、列表属性，返回列表（可为 null）</summary>
        public static Func<Entity, IListProperty, EntityList> LoadChildren
        {
            get { var scope = DataHookScope.Current; return scope != null ? scope.LoadChildren : _LoadChildren; }
            set { _LoadChildren = value; }
        }
        private static Func<Entity, IListProperty, EntityList> _LoadChildren;

        /// <summary>为实体类型生成新主键</summary>
        public static Func<Type, object> GenerateId
        {
            get { var scope = DataHookScope.Current; return scope != null ? scope.GenerateId : _GenerateId; }
            set { _GenerateId = value; }
        }
        private static Func<Type, object> _GenerateId;

        /// <summary>取实体类型的仓库</summary>
        public static Func<Type, object> GetRepository
        {
            get { var scope = DataHookScope.Current; return scope != null ? scope.GetRepository : _GetRepository; }
            set { _GetRepository = value; }
        }
        private static Func<Type, object> _GetRepository;

        /// <summary>
        /// Last id issued by NextLocalId, shared by all threads and changed only through
        /// Interlocked.
        /// </summary>
        private static long _last;

        /// <summary>
        /// Per-thread nesting count for SuppressLazyLoad; each thread has its own counter, so
        /// suppression on one thread does not stop loading on another.
        /// </summary>
        [ThreadStatic]
        private static int _suppressLazyLoad;

        /// <summary>当前线程是否暂停了延迟加载（序列化实体时）</summary>
        public static bool IsLazyLoadSuppressed { get { return _suppressLazyLoad > 0; } }

        /// <summary>
        /// 在当前线程暂停引用实体与子列表的延迟加载，直到返回的对象被释放。
        /// 序列化、反序列化实体时自动使用，使其只写出（读入）已加载的部分。
        /// </summary>
        public static IDisposable SuppressLazyLoad()
        {
            // Counted, so suppressions nest: two calls need two disposals before loading resumes.
            _suppressLazyLoad++;
            return new Releaser();
        }

        /// <summary>
        /// Disposal handle; its _done flag makes a repeated Dispose a no-op, so one handle cannot
        /// undo another's suppression.
        /// </summary>
        private sealed class Releaser : IDisposable
        {
            private bool _done;
            public void Dispose()
            {
                if (_done) return;
                _done = true;
                // The > 0 check keeps the counter from going below zero.
                if (_suppressLazyLoad > 0) _suppressLazyLoad--;
            }
        }

        /// <summary>
        /// 进程内的主键生成：基于时间且单调递增。
        /// </summary>
        internal static double NextLocalId()
        {
            while (true)
            {
                var last = Interlocked.Read(ref _last);
                // Takes the larger of last + 1 and the current UTC time in milliseconds (Ticks /
                // 10000) minus a fixed offset. Ids therefore follow the clock but stay strictly
                // increasing within one millisecond or when the clock steps back: with last = 500
                // and a time value of 480, next is 501.
                var next = Math.Max(last + 1, DateTime.UtcNow.Ticks / 10000 - 63_800_000_000_000L);
                // Stores next only if no other thread changed _last since it was read; otherwise
                // it loops and recomputes from the newer value, so two callers never receive the
                // same id.
                if (Interlocked.CompareExchange(ref _last, next, last) == last) return next;
            }
        }
    }

    /// <summary>
    /// 在当前异步流程中临时替换数据层接入点（EntityDataHooks、ValidationDataHooks）的作用域：
    /// 创建时复制当前的接入点，可逐个改写（设为 null 表示不接入），释放时恢复。用于测试与离线处理，不影响其它线程。
    /// </summary>
    public sealed class DataHookScope : IDisposable
    {
        /// <summary>
        /// AsyncLocal makes the current scope follow the logical call flow, including await
        /// continuations, rather than one thread.
        /// </summary>
        private static readonly AsyncLocal<DataHookScope> _current = new AsyncLocal<DataHookScope>();
        private readonly DataHookScope _outer;
        private bool _disposed;

        internal static DataHookScope Current { get { return _current.Value; } }

        /// <summary>
        /// Starts from the effective hooks at creation time, so a nested scope copies its enclosing
        /// scope's values rather than the process-wide ones.
        /// </summary>
        public DataHookScope()
        {
            this.LoadById = EntityDataHooks.LoadById;
            this.LoadChildren = EntityDataHooks.LoadChildren;
            this.GenerateId = EntityDataHooks.GenerateId;
            this.GetRepository = EntityDataHooks.GetRepository;
            this.ExistsDuplicate = CYVIVO.Domain.Validation.ValidationDataHooks.ExistsDuplicate;
            this.CountReferences = CYVIVO.Domain.Validation.ValidationDataHooks.CountReferences;
            this.DeclareRules = CYVIVO.Domain.Validation.ValidationDataHooks.DeclareRules;
            // Captured after the hooks are read and before this scope becomes current, so Dispose
            // can hand control back to the enclosing scope, or to none.
            _outer = _current.Value;
            _current.Value = this;
        }

        /// <summary>
        /// The four EntityDataHooks getters use the first four properties as-is while this scope is
        /// current; null there disables the hook instead of falling back to the static value.
        /// </summary>
        public Func<Type, object, Entity> LoadById { get; set; }
        public Func<Entity, IListProperty, EntityList> LoadChildren { get; set; }
        public Func<Type, object> GenerateId { get; set; }
        public Func<Type, object> GetRepository { get; set; }
        public Func<Entity, IList<IManagedProperty>, bool> ExistsDuplicate { get; set; }
        public Func<IRefIdProperty, object, int> CountReferences { get; set; }
        public Action<Type, CYVIVO.MetaModel.IValidationDeclarer> DeclareRules { get; set; }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            // Restores the scope that was current when this one was created; a second Dispose does
            // nothing.
            _current.Value = _outer;
        }
    }

    /// <summary>
    /// 实体的基类：托管属性、引用、子列表、持久化状态与验证。
    /// </summary>
    [Serializable]
    public abstract partial class Entity : ManagedPropertyObject, IEntity
    {
        /// <summary>主键属性</summary>
        public static readonly Property<object> IdProperty = P<Entity>.Register(e => e.Id);

        /// <summary>树形实体的父节点 Id</summary>
        public static readonly IRefIdProperty TreePIdProperty = P<Entity>.RegisterRefId(e => e.TreePId, ReferenceType.TreeParent);

        /// <summary>树形实体的编码（序号）</summary>
        public static readonly Property<string> TreeIndexProperty = P<Entity>.Register(e => e.TreeIndex);

        /// <summary>
        /// A freshly constructed entity is New until loading or saving changes its status.
        /// </summary>
        private PersistenceStatus _status = PersistenceStatus.New;
        /// <summary>
        /// Cached references, parent links and tree children are excluded from formatter
        /// serialization; _status is not marked, so it is written.
        /// </summary>
        [NonSerialized]
        private Dictionary<IManagedProperty, Entity> _refEntities;
        [NonSerialized]
        private EntityList _parentList;
        [NonSerialized]
        private Entity _parentEntity;
        [NonSerialized]
        private EntityList _treeChildren;

        protected Entity()
        {
        }

        #region 主键

        /// <summary>主键</summary>
        public object Id
        {
            // Goes through the virtual GetId and SetId so key-typed subclasses control how the id
            // is read and converted.
            get { return this.GetId(); }
            set { this.SetId(value); }
        }

        /// <summary>主键的 CLR 类型</summary>
        protected virtual Type KeyType { get { return typeof(object); } }

        /// <summary>读取主键</summary>
        public virtual object GetId()
        {
            return this.ReadValue(IdProperty);
        }

        /// <summary>设置主键</summary>
        public virtual void SetId(object id)
        {
            // Converts the value to KeyType with CoerceValue before storing it under IdProperty.
            this.SetProperty(IdProperty, CoerceValue(this.KeyType, id));
        }

        /// <summary>是否已有主键</summary>
        [Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public virtual bool HasId
        {
            get
            {
                // Null, an empty string and a primitive zero (0, 0L, 0.0) mean no id; any other
                // value, including a non-primitive such as a Guid, counts as an id.
                var id = this.GetId();
                if (id == null) return false;
                if (id is string) return ((string)id).Length > 0;
                if (id is IConvertible && id.GetType().IsPrimitive) return Convert.ToDouble(id) != 0;
                return true;
            }
        }

        /// <summary>
        /// 生成新主键并设置（经数据层的接入点，未接入时在进程内生成）。
        /// </summary>
        public virtual object GenerateId()
        {
            // The data-layer hook decides first; a null result falls through to local generation
            // by key type.
            object id = EntityDataHooks.GenerateId != null ? EntityDataHooks.GenerateId(this.GetType()) : null;
            if (id == null)
            {
                // String keys get a 32-character hex Guid without hyphens (format "N"), Guid keys
                // get a new Guid, and any other key type gets the double from NextLocalId.
                if (this.KeyType == typeof(string)) id = Guid.NewGuid().ToString("N");
                else if (this.KeyType == typeof(Guid)) id = Guid.NewGuid();
                else id = EntityDataHooks.NextLocalId();
            }
            this.SetId(id);
            // Returns the stored value, after SetId's conversion, not the raw generated one.
            return this.GetId();
        }

        /// <summary>取本实体类型的仓库（由数据层提供）</summary>
        public virtual IRepository GetRepository()
        {
            // Null when no hook is set or when the hook's result is not an IRepository.
            return EntityDataHooks.GetRepository != null ? EntityDataHooks.GetRepository(this.GetType()) as IRepository : null;
        }

        /// <summary>保存本实体（按持久化状态新增、修改或删除，含子列表；先验证）</summary>
        public void Save()
        {
            RepositoryFactory.Save((object)this);
        }

        #endregion

        #region 持久化状态

        /// <summary>持久化状态</summary>
        public PersistenceStatus PersistenceStatus
        {
            get { return _status; }
            set
            {
                _status = value;
            }
        }

        /// <summary>是否为新建的实体</summary>
        [Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public bool IsNew { get { return _status == PersistenceStatus.New; } }
        /// <summary>是否标记为删除</summary>
        [Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public bool IsDeleted { get { return _status == PersistenceStatus.Deleted; } }
        /// <summary>是否需要保存（新建、修改、删除，或子列表中有需要保存的实体）</summary>
        [Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public virtual bool IsDirty
        {
            get
            {
                // Any status other than Unchanged counts, so New and Deleted entities are dirty as
                // well.
                if (_status != PersistenceStatus.Unchanged) return true;
                // Only lists already stored in Values are checked; an unloaded child list never
                // makes the entity dirty and is not loaded here.
                foreach (var kv in this.Values)
                {
                    var list = kv.Value as EntityList;
                    if (list != null && list.IsDirty) return true;
                }
                return false;
            }
        }

        /// <summary>标记为已保存：状态置为未修改，子列表一并标记并清除已删除项</summary>
        public virtual void MarkSaved()
        {
            _status = PersistenceStatus.Unchanged;
            // Iterates over a copy, so changes to Values while lists are marked do not break the
            // enumeration; only loaded lists are marked.
            foreach (var kv in this.Values.ToArray())
            {
                var list = kv.Value as EntityList;
                if (list != null) list.MarkSaved();
            }
        }

        /// <summary>只把实体本身标记为已保存（子列表保持原状态）</summary>
        internal void MarkSelfSaved() { _status = PersistenceStatus.Unchanged; }

        /// <summary>标记为已修改（未保存的新实体保持新建状态）</summary>
        public virtual void MarkChanged()
        {
            // Only Unchanged becomes Modified: New stays New and Deleted stays Deleted, so editing
            // an unsaved entity keeps it a new entity.
            if (_status == PersistenceStatus.Unchanged) _status = PersistenceStatus.Modified;
        }

        /// <summary>标记为已修改</summary>
        public void MarkModified() { this.MarkChanged(); }

        /// <summary>标记为删除</summary>
        public virtual void MarkDeleted()
        {
            // Overwrites any status, New included.
            _status = PersistenceStatus.Deleted;
        }

        /// <summary>标记为新建</summary>
        public virtual void MarkNew()
        {
            _status = PersistenceStatus.New;
        }

        #endregion

        #region 属性读写

        /// <summary>
        /// Dispatch order: computed, reference-entity, list and reference-id properties each take
        /// their own path before the base value store.
        /// </summary>
        public override object GetProperty(IManagedProperty property)
        {
            if (property == null) throw new ArgumentNullException("property");
            var computed = property as IComputedProperty;
            if (computed != null)
            {
                object stored;
                // A value stored for a computed property overrides the computation.
                if (this.Values.TryGetValue(property, out stored)) return stored;
                return computed.Compute(this);
            }
            var rp = property as IRefEntityProperty;
            if (rp != null) return this.GetRefEntity(rp);
            var lp = property as IListProperty;
            if (lp != null) return this.GetList(lp);
            var rid = property as IRefIdProperty;
            // An unset id falls back to the property's default, such as 0 for a non-nullable
            // numeric key.
            if (rid != null) return this.ReadRefId(rid) ?? rid.GetDefaultValue(this);
            return base.GetProperty(property);
        }

        /// <summary>
        /// Routes reference, reference-id and list properties to their own setters, which keep ids
        /// and cached entities in step. The return value is the argument as passed, not a converted
        /// copy.
        /// </summary>
        public override object SetProperty(IManagedProperty property, object value, ManagedPropertyChangedSource source = ManagedPropertyChangedSource.FromProperty)
        {
            var rp = property as IRefEntityProperty;
            if (rp != null) { this.SetRefEntity(rp, value as Entity, source); return value; }
            var rid = property as IRefIdProperty;
            if (rid != null) { this.SetRefId(rid, value, source); return value; }
            var lp = property as IListProperty;
            if (lp != null) { this.SetList(lp, value as EntityList); return value; }
            return base.SetProperty(property, value, source);
        }

        public override void LoadProperty(IManagedProperty property, object value)
        {
            // Loading path: a database null (DBNull) becomes null, and the id is converted to
            // KeyType and written with WriteValue rather than SetProperty.
            if (property == IdProperty)
            {
                this.WriteValue(property, CoerceValue(this.KeyType, value is DBNull ? null : value));
                return;
            }
            var lp = property as IListProperty;
            if (lp != null)
            {
                // A value that is not an EntityList is stored as null, which leaves the list
                // unloaded so a later GetList may load it.
                var list = value as EntityList;
                if (list != null) list.SetParent(this);
                this.WriteValue(property, list);
                return;
            }
            var rp = property as IRefEntityProperty;
            if (rp != null)
            {
                // Replaces the cached reference without touching the id or raising events. Null
                // leaves the reference unloaded, and a non-entity value throws
                // InvalidCastException.
                this.RefEntities.Remove(rp);
                if (value != null) this.RefEntities[rp] = (Entity)value;
                return;
            }
            base.LoadProperty(property, value);
        }

        /// <summary>
        /// Order of steps: first the entity is marked changed, then dependent and view properties
        /// are notified, then the base event is raised. Marking is skipped while deserializing, so
        /// the status read from the stream is kept, and it is also skipped for an id change on a
        /// New entity.
        /// </summary>
        protected override void OnPropertyChanged(ManagedPropertyChangedEventArgs e)
        {
            // 反序列化时状态由读入的 PersistenceStatus 决定
            if (_serializationState != 2 && (e.Property != IdProperty || !this.IsNew)) this.MarkChanged();
            this.RaiseDependents(e);
            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// 依赖于变更属性的只读属性、以它为起点的视图属性一起通知变更。
        /// </summary>
        private void RaiseDependents(ManagedPropertyChangedEventArgs e)
        {
            // Name of the reference-entity property the change belongs to, whether the entity or
            // its id changed; an id change maps to the name of its linked entity property.
            string refName = null;
            if (e.Property is IRefEntityProperty) refName = e.Property.Name;
            else if (e.Property is IRefIdProperty && ((IRefIdProperty)e.Property).RefEntityProperty != null) refName = ((IRefIdProperty)e.Property).RefEntityProperty.Name;
            foreach (var p in ManagedPropertyRepository.GetProperties(this.GetType()))
            {
                // The changed property itself is skipped; its own event comes from the base call.
                if (p == e.Property) continue;
                var dp = p as IDependentProperty;
                // Dependent properties list the properties they read, and any that lists the
                // changed one is announced as changed too.
                if (dp != null && Array.IndexOf(dp.Dependencies, e.Property) >= 0) this.OnPropertyChanged(p.Name);
                var vp = p as IViewProperty;
                // View properties rooted at the changed reference are announced because their
                // value comes through it. A property that is both dependent and a view can be
                // announced twice.
                if (vp != null && refName != null && vp.RootPropertyName == refName) this.OnPropertyChanged(p.Name);
            }
        }

        #endregion

        #region 引用

        private Dictionary<IManagedProperty, Entity> RefEntities
        {
            // Created on first use; after deserialization the field is null again, because it is
            // not serialized, and is recreated here.
            get { return _refEntities ?? (_refEntities = new Dictionary<IManagedProperty, Entity>()); }
        }

        /// <summary>
        /// 读取引用 Id。Id 为空且属性不可空时返回键类型的默认值（如 0）。
        /// </summary>
        public dynamic GetRefId(IRefIdProperty property)
        {
            // The dynamic return lets callers assign the id to a typed variable without a cast;
            // conversion happens at run time.
            var value = this.ReadRefId(property);
            return value ?? property.GetDefaultValue(this);
        }

        /// <summary>
        /// 引用 Id 的当前值：已保存的 Id；没有时取已设置的引用实体的 Id（实体在设置后才得到 Id 时）。
        /// </summary>
        private object ReadRefId(IRefIdProperty property)
        {
            object value;
            // A stored non-null id wins.
            if (this.Values.TryGetValue(property, out value) && value != null) return value;
            Entity entity;
            var ep = property.RefEntityProperty;
            // Otherwise falls back to a cached referenced entity that now has an id, for example
            // one set by SetRefEntity while it was new and given an id later by GenerateId.
            if (ep != null && _refEntities != null && _refEntities.TryGetValue(ep, out entity) && entity != null && entity.HasId)
            {
                value = NormalizeId(entity.GetId());
                // Writes the id straight into Values, raising no change event.
                this.Values[property] = value;
                return value;
            }
            return null;
        }

        /// <summary>读取引用 Id 的原值（未设置时为 null）</summary>
        public object GetRefNullableIdObject(IRefIdProperty property)
        {
            return this.ReadRefId(property);
        }

        /// <summary>
        /// 读取可空的引用 Id。
        /// </summary>
        public double? GetRefNullableId(IRefIdProperty property)
        {
            var value = this.ReadRefId(property);
            if (value == null) return null;
            if (value is double) return (double)value;
            // Invariant culture reads a string id such as "12.5" the same in every locale. A value
            // with no numeric form, such as "abc" or a Guid, yields null through the caught
            // exceptions.
            try { return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); }
            catch (FormatException) { return null; }
            catch (InvalidCastException) { return null; }
        }

        /// <summary>
        /// 设置引用 Id：Id 改变时，已加载的引用实体若不再匹配则清除（下次读取时重新加载）。
        /// </summary>
        public void SetRefId(IRefIdProperty property, object value, ManagedPropertyChangedSource source = ManagedPropertyChangedSource.FromProperty)
        {
            // Normalizing makes 5 (int) and 5.0 (double) the same stored value, so the equality
            // test below raises no events for a difference in type only.
            value = NormalizeId(CoerceValue(property.KeyType, value));
            object old;
            this.Values.TryGetValue(property, out old);
            // Unchanged value: nothing is stored and no event is raised.
            if (object.Equals(old, value)) return;
            this.Values[property] = value;
            var ep = property.RefEntityProperty;
            Entity oldEntity = null;
            if (ep != null && this.RefEntities.TryGetValue(ep, out oldEntity))
            {
                // A cached entity is kept only if its id equals the new id. A removed entity stays
                // in oldEntity so its property change can be raised; otherwise oldEntity is
                // cleared.
                if (oldEntity == null || !object.Equals(NormalizeId(oldEntity.GetId()), value)) this.RefEntities.Remove(ep);
                else oldEntity = null;
            }
            // ep may be null, and then nothing is cleared.
            this.ClearViewValues(ep);
            this.RaisePropertyChanged(new ManagedPropertyChangedEventArgs(property, old, value, source));
            // The id event comes first, then the entity event, which reports the old entity
            // changing to null because it is no longer loaded.
            if (ep != null && oldEntity != null)
                this.RaisePropertyChanged(new ManagedPropertyChangedEventArgs(ep, oldEntity, null, source));
        }

        /// <summary>设置可空的引用 Id</summary>
        public void SetRefNullableId(IRefIdProperty property, object value, ManagedPropertyChangedSource source = ManagedPropertyChangedSource.FromProperty)
        {
            this.SetRefId(property, value, source);
        }

        /// <summary>读取引用 Id 并转为 T（Id 为空且 T 为值类型时为其默认值）</summary>
        public T GetRefId<T>(IRefIdProperty property)
        {
            var value = this.ReadRefId(property);
            if (value == null) return default(T);
            if (value is T) return (T)value;
            return (T)EntityReflection.ConvertTo(value, typeof(T));
        }

        /// <summary>读取可空的引用 Id 并转为 T?（未设置时为 null）</summary>
        public T? GetRefNullableId<T>(IRefIdProperty property) where T : struct
        {
            var value = this.ReadRefId(property);
            if (value == null) return null;
            if (value is T) return (T)value;
            return (T)EntityReflection.ConvertTo(value, typeof(T));
        }

        /// <summary>设置引用 Id（同 <see cref="SetRefId(IRefIdProperty, object, ManagedPropertyChangedSource)"/>）</summary>
        public void SetRefId<T>(IRefIdProperty property, T value, ManagedPropertyChangedSource source = ManagedPropertyChangedSource.FromProperty)
        {
            this.SetRefId(property, (object)value, source);
        }

        /// <summary>设置可空的引用 Id；null 即清除引用</summary>
        public void SetRefNullableId<T>(IRefIdProperty property, T? value, ManagedPropertyChangedSource source = ManagedPropertyChangedSource.FromProperty) where T : struct
        {
            this.SetRefId(property, value.HasValue ? (object)value.Value : null, source);
        }

        /// <summary>
        /// 读取引用实体：未加载时按 Id 经数据层加载一次。
        /// </summary>
        public T GetRefEntity<T>(RefEntityProperty<T> property)
        {
            // The double cast through object lets an Entity be returned as the unconstrained T.
            return (T)(object)this.GetRefEntity((IRefEntityProperty)property);
        }

        /// <summary>读取引用实体</summary>
        public Entity GetRefEntity(IRefEntityProperty property)
        {
            Entity entity;
            // A cached entity, whether set or loaded earlier, is returned without asking the data
            // layer.
            if (this.RefEntities.TryGetValue(property, out entity)) return entity;
            object id;
            // Reads the stored id directly, not through ReadRefId, and returns null when there is
            // no stored id.
            if (property.RefIdProperty == null || !this.Values.TryGetValue(property.RefIdProperty, out id) || id == null) return null;
            // With no hook, or with lazy loading blocked by serialization or SuppressLazyLoad, the
            // reference reads as null and nothing is cached.
            if (EntityDataHooks.LoadById == null || !this.CanLazyLoad) return null;
            entity = EntityDataHooks.LoadById(property.RefEntityType, id);
            // A null result is not cached, so every later read tries to load again.
            if (entity != null) this.RefEntities[property] = entity;
            return entity;
        }

        /// <summary>
        /// 设置引用实体，同时把 Id 设为该实体的 Id（为空时清空 Id）。
        /// </summary>
        public void SetRefEntity<T>(RefEntityProperty<T> property, T value, ManagedPropertyChangedSource source = ManagedPropertyChangedSource.FromProperty)
        {
            // The casts expect T to be an Entity type; any other T throws InvalidCastException.
            this.SetRefEntity((IRefEntityProperty)property, (Entity)(object)value, source);
        }

        /// <summary>设置引用实体</summary>
        public void SetRefEntity(IRefEntityProperty property, Entity value, ManagedPropertyChangedSource source = ManagedPropertyChangedSource.FromProperty)
        {
            // 反序列化时，空的引用实体表示“未加载”，不清除已读入的 Id
            if (value == null && _serializationState == 2) return;
            // The old entity and old id are read before anything changes, so the events below
            // carry the previous values.
            Entity old;
            this.RefEntities.TryGetValue(property, out old);
            var idProperty = property.RefIdProperty;
            object oldId = null;
            if (idProperty != null) this.Values.TryGetValue(idProperty, out oldId);
            // A referenced entity without an id yields a null id here; ReadRefId picks up its id
            // once it has one.
            var newId = value == null ? null : NormalizeId(value.GetId());
            // Null removes the cached entry, so the reference counts as not loaded.
            if (value == null) this.RefEntities.Remove(property); else this.RefEntities[property] = value;
            this.ClearViewValues(property);
            // The id is written and announced only when it differs from the old one.
            if (idProperty != null && !object.Equals(oldId, newId))
            {
                this.Values[idProperty] = newId;
                this.RaisePropertyChanged(new ManagedPropertyChangedEventArgs(idProperty, oldId, newId, source));
            }
            // Reference identity, not Equals, decides whether the entity change is raised.
            if (!object.ReferenceEquals(old, value))
            {
                this.RaisePropertyChanged(new ManagedPropertyChangedEventArgs(property, old, value, source));
            }
        }

        /// <summary>引用实体是否已加载</summary>
        public bool IsRefLoaded(IRefEntityProperty property)
        {
            // A failed lazy load caches nothing, so this stays false afterwards.
            return this.RefEntities.ContainsKey(property);
        }

        private static object NormalizeId(object id)
        {
            if (id == null) return null;
            // An empty string counts as no id.
            if (id is string) return ((string)id).Length == 0 ? null : id;
            if (id is IConvertible && id.GetType().IsPrimitive)
            {
                // Every primitive numeric id becomes a double: 5 (int) and 5L both become 5.0 and
                // then compare equal with object.Equals.
                var d = Convert.ToDouble(id);
                return d;
            }
            return id;
        }

        private void ClearViewValues(IManagedProperty refProperty)
        {
            // Nothing to clear for a null reference property or an empty value store.
            if (refProperty == null || this.Values.Count == 0) return;
            // Keys are copied first because entries are removed inside the loop.
            foreach (var key in this.Values.Keys.ToArray())
            {
                var vp = key as IViewProperty;
                // Removes stored values of view properties rooted at this reference, since they
                // were taken through the previous referenced entity.
                if (vp != null && vp.RootPropertyName == refProperty.Name) this.Values.Remove(key);
            }
        }

        #endregion

        #region 子列表与父实体

        /// <summary>所在的列表</summary>
        [Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public EntityList ParentList
        {
            get { return _parentList; }
            internal set { _parentList = value; }
        }

        /// <summary>父实体（子实体时）</summary>
        [Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public Entity ParentEntity
        {
            get
            {
                // An explicitly set parent wins over the parent of the containing list.
                if (_parentEntity != null) return _parentEntity;
                if (_parentList != null) return _parentList.Parent;
                return null;
            }
        }

        /// <summary>取父实体</summary>
        public Entity GetParentEntity() { return this.ParentEntity; }

        /// <summary>
        /// 设置父实体：同时设置指向父实体的引用（Parent 类型的引用属性）。
        /// </summary>
        public void SetParentEntity(Entity parent)
        {
            // Passing null clears the explicit parent but leaves reference ids and cached
            // references as they were.
            _parentEntity = parent;
            if (parent == null) return;
            foreach (var p in ManagedPropertyRepository.GetProperties(this.GetType()).OfType<IRefIdProperty>())
            {
                // Only parent references that have a linked entity property are considered.
                if (!p.IsParentReference || p.RefEntityProperty == null) continue;
                // The first parent reference whose target type accepts this parent is used; break
                // stops the search there.
                if (p.RefEntityType != null && p.RefEntityType.IsInstanceOfType(parent))
                {
                    // If the parent is being deserialized, or the stored id already equals the
                    // parent's id, the parent is cached without events. Otherwise SetRefEntity
                    // writes the parent's id and raises change events.
                    object id;
                    this.Values.TryGetValue(p, out id);
                    // 反序列化父实体时它的 Id 可能尚未读入：子实体保留读入的引用 Id（不因此成为已修改）
                    if (parent._serializationState == 2 || parent.HasId && object.Equals(id, NormalizeId(parent.GetId())))
                        this.RefEntities[p.RefEntityProperty] = parent;
                    else
                        this.SetRefEntity(p.RefEntityProperty, parent);
                    break;
                }
            }
        }

        /// <summary>读取列表属性</summary>
        public EntityList GetList(IListProperty property)
        {
            object value;
            // A stored non-null list is returned as is and is not reloaded.
            if (this.Values.TryGetValue(property, out value) && value != null) return (EntityList)value;
            EntityList list = null;
            // New entities never load, since nothing is saved for them yet.
            if (!this.IsNew && this.CanLazyLoad)
            {
                var provider = property.ListMeta == null ? null : property.ListMeta.DataProvider;
                // A list-specific data provider takes precedence over the LoadChildren hook, and
                // the hook is used only when the entity has an id.
                if (provider != null) list = provider.Load(this) as EntityList;
                else if (EntityDataHooks.LoadChildren != null && this.HasId) list = EntityDataHooks.LoadChildren(this, property);
            }
            // True when loading was skipped only because lazy loading is blocked, outside
            // deserialization; the empty list is then handed out but not stored, so a later read
            // can load.
            var notLoaded = list == null && !this.IsNew && !this.CanLazyLoad && _serializationState != 2;
            if (list == null)
            {
                // A skipped or empty load ends in an empty list of the property's type. If loading
                // was allowed but returned null, this empty list is stored and no later load is
                // tried.
                list = EntityList.CreateList(property.PropertyType, property.ItemType);
            }
            // The parent is set on every returned list, whether loaded or newly created.
            list.SetParent(this);
            // 序列化等暂停加载时读到的空列表不记下，之后读取时仍会加载
            if (!notLoaded) this.WriteValue(property, list);
            return list;
        }

        /// <summary>设置列表属性</summary>
        public void SetList(IListProperty property, EntityList list)
        {
            object old;
            this.Values.TryGetValue(property, out old);
            // The list is attached to this entity before storing; null is stored as is and leaves
            // the property unloaded.
            if (list != null) list.SetParent(this);
            this.WriteValue(property, list);
            // An event is raised only for a different list instance, not for changed contents.
            if (!object.ReferenceEquals(old, list))
                this.RaisePropertyChanged(new ManagedPropertyChangedEventArgs(property, old, list, ManagedPropertyChangedSource.FromProperty));
        }

        /// <summary>列表属性是否已加载</summary>
        public bool IsListLoaded(IListProperty property)
        {
            object value;
            return this.Values.TryGetValue(property, out value) && value != null;
        }

        /// <summary>
        /// 加载本实体的全部子列表（尚未加载的经数据层读取）；recursive 为真时也加载子实体的子列表。
        /// </summary>
        public void GetAllChildData(bool recursive = true)
        {
            // Properties are copied with ToList before loading starts.
            foreach (var p in ManagedPropertyRepository.GetProperties(this.GetType()).OfType<IListProperty>().ToList())
            {
                this.LoadChildData(p, recursive);
            }
        }

        /// <summary>
        /// 加载一个子列表；recursive 为真时也加载其中子实体的全部子列表。
        /// </summary>
        public EntityList LoadChildData(IListProperty property, bool recursive = true)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            var list = this.GetList(property);
            if (recursive && list != null)
            {
                // Children are copied before recursing; recursion has no depth limit and descends
                // through every level of child lists.
                foreach (var child in list.Cast<Entity>().ToList()) child.GetAllChildData(true);
            }
            return list;
        }

        #endregion

        #region 树

        /// <summary>树形实体的父节点 Id</summary>
        public double? TreePId
        {
            // An id with no numeric form reads as null.
            get { return this.GetRefNullableId(TreePIdProperty); }
            // null clears the parent, making the node a root.
            set { this.SetRefId(TreePIdProperty, value); }
        }

        /// <summary>设置树形实体的父节点 Id（null 为根节点）</summary>
        public void SetTreePId(object treePId)
        {
            this.SetRefId(TreePIdProperty, treePId);
        }

        /// <summary>树形实体的编码</summary>
        public string TreeIndex
        {
            get { return this.GetProperty(TreeIndexProperty); }
            set { this.SetProperty(TreeIndexProperty, value); }
        }

        /// <summary>树形实体的子节点</summary>
        [Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
        public EntityList TreeChildren
        {
            get
            {
                // Created on first read as an EntityList of this entity's runtime type, with this
                // entity as its parent. It lives in a field, not in Values, so IsDirty, MarkSaved
                // and the data hooks never touch it, and it starts empty.
                if (_treeChildren == null)
                {
                    _treeChildren = EntityList.CreateList(typeof(EntityList<>).MakeGenericType(this.GetType()), this.GetType());
                    _treeChildren.SetParent(this);
                }
                return _treeChildren;
            }
        }

        #endregion

        #region 验证

        /// <summary>
        /// 验证实体（含子列表中的实体），返回违反的规则。
        /// </summary>
        public BrokenRulesCollection Validate()
        {
            return EntityValidator.Validate(this);
        }

        /// <summary>
        /// 验证实体，有违反的规则时抛出 ValidationException。
        /// </summary>
        public void ValidateAndThrow()
        {
            var broken = this.Validate();
            // The message is the collection's ToString, and the collection itself is attached for
            // callers to inspect.
            if (broken.Count > 0) throw new ValidationException(broken.ToString(), broken);
        }

        #endregion

        public override string ToString()
        {
            // A Customer with id 5 prints Customer(5); a null id prints Customer().
            return this.GetType().Name + "(" + this.GetId() + ")";
        }

        #region 序列化时不做延迟加载

        /// <summary>0：无；1：正在序列化；2：正在反序列化</summary>
        [NonSerialized]
        private byte _serializationState;

        /// <summary>是否可以延迟加载：本实体正在（反）序列化或当前线程暂停时不加载</summary>
        private bool CanLazyLoad
        {
            // Both conditions must hold: this entity's own serialization state is 0, and the
            // calling thread has not suppressed loading.
            get { return _serializationState == 0 && !EntityDataHooks.IsLazyLoadSuppressed; }
        }

        /// <summary>
        /// These callbacks run under serializers that honor the System.Runtime.Serialization
        /// callback attributes and set the state for each phase; under other serializers the state
        /// stays 0.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]
        private void OnSerializingEntity(System.Runtime.Serialization.StreamingContext context) { _serializationState = 1; }

        [System.Runtime.Serialization.OnSerialized]
        private void OnSerializedEntity(System.Runtime.Serialization.StreamingContext context) { _serializationState = 0; }

        [System.Runtime.Serialization.OnDeserializing]
        private void OnDeserializingEntity(System.Runtime.Serialization.StreamingContext context) { _serializationState = 2; }

        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserializedEntity(System.Runtime.Serialization.StreamingContext context) { _serializationState = 0; }

        #endregion
    }

    /// <summary>
    /// 主键类型为 TKey 的实体
    /// </summary>
    [Serializable]
    public abstract class Entity<TKey> : Entity
    {
        /// <summary>
        /// Makes SetId, LoadProperty and GenerateId convert ids toward TKey.
        /// </summary>
        protected override Type KeyType { get { return typeof(TKey); } }

        /// <summary>主键</summary>
        public new TKey Id
        {
            get
            {
                var id = this.GetId();
                // An unset id reads as default(TKey), such as 0 for double.
                return id == null ? default(TKey) : ConvertValue<TKey>(id);
            }
            // Boxes the value and goes through the base SetId, so it is converted and stored under
            // IdProperty.
            set { this.SetId(value); }
        }
    }

    /// <summary>
    /// 数据实体：主键为 double，记录创建与修改的人和时间。
    /// </summary>
    [Serializable]
    public abstract class DataEntity : Entity<double>
    {
        /// <summary>创建人</summary>
        public static readonly Property<double> CreateByProperty = P<DataEntity>.Register(e => e.CreateBy);
        /// <summary>创建时间</summary>
        public static readonly Property<DateTime> CreateDateProperty = P<DataEntity>.Register(e => e.CreateDate);
        /// <summary>修改人</summary>
        public static readonly Property<double> UpdateByProperty = P<DataEntity>.Register(e => e.UpdateBy);
        /// <summary>修改时间</summary>
        public static readonly Property<DateTime> UpdateDateProperty = P<DataEntity>.Register(e => e.UpdateDate);
        /// <summary>创建人的名称（保存新实体时记下当前身份的名称）</summary>
        public static readonly Property<string> CreateByNameProperty = P<DataEntity>.Register(e => e.CreateByName);
        /// <summary>修改人的名称（每次保存时记下当前身份的名称）</summary>
        public static readonly Property<string> UpdateByNameProperty = P<DataEntity>.Register(e => e.UpdateByName);

        protected DataEntity()
        {
        }

        /// <summary>
        /// Creator id, stored as a double like the entity key.
        /// </summary>
        public double CreateBy
        {
            get { return this.GetProperty(CreateByProperty); }
            set { this.SetProperty(CreateByProperty, value); }
        }

        /// <summary>创建人的名称</summary>
        public string CreateByName
        {
            get { return this.GetProperty(CreateByNameProperty); }
            set { this.SetProperty(CreateByNameProperty, value); }
        }

        /// <summary>修改人的名称</summary>
        public string UpdateByName
        {
            get { return this.GetProperty(UpdateByNameProperty); }
            set { this.SetProperty(UpdateByNameProperty, value); }
        }

        public DateTime CreateDate
        {
            get { return this.GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// Last modifier id, also a double.
        /// </summary>
        public double UpdateBy
        {
            get { return this.GetProperty(UpdateByProperty); }
            set { this.SetProperty(UpdateByProperty, value); }
        }

        public DateTime UpdateDate
        {
            get { return this.GetProperty(UpdateDateProperty); }
            set { this.SetProperty(UpdateDateProperty, value); }
        }
    }
}
