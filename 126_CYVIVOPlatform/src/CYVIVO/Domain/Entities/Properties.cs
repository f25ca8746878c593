/*
 * Defines the descriptors for managed entity properties and the P<TEntity> API that registers
 * them. P<TEntity> reads a property name and member type from a lambda, builds a descriptor
 * (plain, read-only, view, reference id, reference entity or list) and passes it to
 * ManagedPropertyRepository.Register. Every descriptor constructor draws a GlobalIndex from
 * ManagedPropertyRepository.NextIndex. A reference id and a reference entity property are linked
 * in both directions, either when the entity property is constructed or lazily by the "Name + Id"
 * naming rule. Extension references and lists whose type is not yet known are returned as Pending
 * objects, which are registered only when implicitly converted to the typed property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 引用的类型。Parent 类表示子实体对父实体的引用（组合关系），其余为一般引用。
    /// </summary>
    public enum ReferenceType
    {
        /// <summary>
        /// Normal is explicitly 0, so it is the default value of a ReferenceType field. The members
        /// that follow take consecutive values.
        /// </summary>
        Normal = 0,
        Parent,
        Strong, Default, Association, Weak, Required, None, Master, Lookup, Entity, Tight, Reference,
        Aggregation, Composition, Cascade, General, Detail, Soft, Logic, Independent, Unspecified,
        Unidirectional, NONE, Local, Extend, Dependence, Depend, Unlimit, Superior, Require, Logical,
        BusinessData, Aggregate, Unidirection, Unchained, Unassociated, Single, Related, Optional, Loose,
        LinkedParent, Index, Directed, Active, Unendurable, SetNullOnForeignEntityDelete, Search, Restrict,
        Reinforcing, Property, Precise, Ordinary, Link, Lazy, Independence, InManager, Implicit, Containment,
        Assotiate, Tree, Source, STRONG_REF, RootAggregate, Public, PreventCascade, Parental, ParentChild, Own,
        Nullable, Long, InParent, Code, CascadeRoot, WithInAggregation, WEAK_REFERENCE, Unstructured, TreeParent,
        Structural, Simple, Root, PrimaryParent, Physical, Passive, ParentEntity, Owner, MasterDetail, ManyToOne,
        LoadWithEntity, Item, Frequent, External, ENTITY, Dependent, DETAIL, ChildParent, Child, CascadeRtoL,
        COMPONENT, Bidirectional, Base, AssociateDelete, Id, DomainReferenece,
        /// <summary>
        /// These two aliases share the values of Independent and Tight, so comparisons and switch
        /// labels cannot tell them apart from those members.
        /// </summary>
        独立 = Independent, Tightness = Tight,
    }

    /// <summary>
    /// 一对多关系的类型
    /// </summary>
    public enum HasManyType
    {
        /// <summary>组合：子随父保存、删除</summary>
        Composition,
        /// <summary>聚合</summary>
        Aggregation,
        /// <summary>独占关联</summary>
        ExclusiveAssociation,
        /// <summary>关联</summary>
        Association,

        // 调用方使用的同义名
        /// <summary>同 Composition：子列表完全由父实体管理（随父保存、删除）</summary>
        Components = Composition, FullManaged = Composition, Root = Composition, LogicalParent = Composition, AggregateRoot = Composition, AggregationChildren = Composition,
        /// <summary>同 ExclusiveAssociation</summary>
        ExclusiveAssociated = ExclusiveAssociation,
        /// <summary>一对多：父实体只引用子列表，子实体不随父保存（同 Aggregation）</summary>
        OneToMany = Aggregation,
        /// <summary>次要列表：由列表的数据提供者给出，不随父保存（同 Aggregation）</summary>
        Second = Aggregation,
        /// <summary>不属于父实体的列表：不随父保存、删除（与 DynamicList 合用）</summary>
        None = 8,
        /// <summary>动态列表：由列表的数据提供者给出，只在界面中使用</summary>
        DynamicList = 16,
    }

    /// <summary>
    /// 属性元数据：默认值与显示、序列化选项。
    /// </summary>
    public class PropertyMetadata<T>
    {
        public PropertyMetadata() { }
        /// <summary>
        /// Property&lt;T&gt; copies DefaultValue once, in its constructor. Changing this object's
        /// DefaultValue after registration does not change Property&lt;T&gt;.DefaultValue.
        /// </summary>
        public PropertyMetadata(T defaultValue) { this.DefaultValue = defaultValue; }

        /// <summary>默认值</summary>
        public T DefaultValue { get; set; }
        /// <summary>日期的显示部分</summary>
        public DateTimePart DateTimePart { get; set; }
        /// <summary>是否参与序列化</summary>
        public bool Serializable { get; set; } = true;
        /// <summary>值变更后调用（参数为属性所在的对象与变更参数）</summary>
        public Action<ManagedPropertyObject, ManagedPropertyChangedEventArgs> PropertyChangedCallBack { get; set; }
        /// <summary>数值的最小值（验证时检查）</summary>
        public double? MinValue { get; set; }
        /// <summary>数值的最大值（验证时检查）</summary>
        public double? MaxValue { get; set; }
    }

    /// <summary>
    /// 注册引用 Id 属性的参数
    /// </summary>
    public class RegisterRefIdArgs<TKey>
    {
        /// <summary>引用类型</summary>
        public ReferenceType ReferenceType { get; set; } = ReferenceType.Normal;
        /// <summary>Id 变更后调用（参数为属性所在的对象与变更参数）</summary>
        public Action<ManagedPropertyObject, ManagedPropertyChangedEventArgs> PropertyChangedCallBack { get; set; }
    }

    /// <summary>
    /// 有值变更回调的托管属性
    /// </summary>
    internal interface IPropertyChangedCallbackOwner
    {
        /// <summary>
        /// Implementations forward to their own stored callback and do nothing when it is null;
        /// RefIdProperty always reports no bounds.
        /// </summary>
        void OnValueChanged(ManagedPropertyObject owner, ManagedPropertyChangedEventArgs e);
        double? MinValue { get; }
        double? MaxValue { get; }
    }

    /// <summary>
    /// 列表属性的元数据
    /// </summary>
    public class ListPropertyMeta
    {
        /// <summary>
        /// Composition is the enum's first member (value 0), so a ListPropertyMeta created without
        /// setting this property is treated as a composition list.
        /// </summary>
        public HasManyType HasManyType { get; set; }
        /// <summary>自定义的列表加载器</summary>
        public ListLoaderProvider DataProvider { get; set; }
    }

    /// <summary>
    /// 以委托加载列表属性的提供者。
    /// </summary>
    public class ListLoaderProvider
    {
        private readonly Func<Entity, object> _loader;
        public ListLoaderProvider(Func<Entity, object> loader) { _loader = loader; }
        /// <summary>
        /// The owner is passed straight to the delegate, and whatever the delegate returns is
        /// returned unchanged as object.
        /// </summary>
        public object Load(Entity owner) { return _loader(owner); }
    }

    /// <summary>
    /// 强类型托管属性。
    /// </summary>
    [Serializable]
    public class Property<T> : IManagedProperty, IPropertyChangedCallbackOwner
    {
        private readonly T _default;

        /// <summary>
        /// DeclareType falls back to the owner type when null, and a null meta is replaced by a
        /// fresh PropertyMetadata&lt;T&gt;, so Meta is never null. Each constructed instance takes
        /// a new GlobalIndex, whether or not it is later registered.
        /// </summary>
        internal Property(Type ownerType, Type declareType, string name, PropertyMetadata<T> meta, bool isExtension)
        {
            this.OwnerType = ownerType;
            this.DeclareType = declareType ?? ownerType;
            this.Name = name;
            this.Meta = meta ?? new PropertyMetadata<T>();
            this.IsExtension = isExtension;
            _default = this.Meta.DefaultValue;
            this.GlobalIndex = ManagedPropertyRepository.NextIndex();
        }

        public string Name { get; private set; }
        public virtual Type PropertyType { get { return typeof(T); } }
        public Type OwnerType { get; private set; }
        public Type DeclareType { get; private set; }
        public bool IsExtension { get; private set; }
        public int GlobalIndex { get; private set; }
        public PropertyMetadata<T> Meta { get; private set; }
        public object DefaultValue { get { return _default; } }
        public virtual bool IsReadOnly { get { return false; } }

        /// <summary>
        /// Created lazily and excluded from serialization; a deserialized property starts with no
        /// overrides and uses Meta for every entity type.
        /// </summary>
        [NonSerialized]
        private System.Collections.Concurrent.ConcurrentDictionary<Type, PropertyMetadata<T>> _overrides;

        /// <summary>强类型的默认值</summary>
        public T GetDefault() { return _default; }

        void IPropertyChangedCallbackOwner.OnValueChanged(ManagedPropertyObject owner, ManagedPropertyChangedEventArgs e)
        {
            var cb = this.Meta.PropertyChangedCallBack;
            if (cb != null) cb(owner, e);
        }

        double? IPropertyChangedCallbackOwner.MinValue { get { return this.Meta.MinValue; } }
        double? IPropertyChangedCallbackOwner.MaxValue { get { return this.Meta.MaxValue; } }

        /// <summary>
        /// 为某个实体类型（及其子类）覆盖本属性的元数据，如默认值、是否序列化。
        /// </summary>
        public void OverrideMeta(Type entityType, PropertyMetadata<T> meta, Action<PropertyMetadata<T>> config = null)
        {
            // An override replaces the whole metadata rather than merging with Meta. For example,
            // OverrideMeta(t, null, m => m.Serializable = false) also resets DefaultValue to
            // default(T) for t.
            meta = meta ?? new PropertyMetadata<T>();
            if (config != null) config(meta);
            // CompareExchange installs the dictionary only if none exists yet, so threads racing
            // on the first override all end up writing into the same dictionary.
            if (_overrides == null) System.Threading.Interlocked.CompareExchange(ref _overrides, new System.Collections.Concurrent.ConcurrentDictionary<Type, PropertyMetadata<T>>(), null);
            // A later call for the same entity type replaces the earlier override.
            _overrides[entityType] = meta;
        }

        /// <summary>实体类型所用的元数据（考虑覆盖）</summary>
        public PropertyMetadata<T> GetMeta(Type entityType)
        {
            if (_overrides != null)
            {
                // The walk goes from entityType up through its base types, and the nearest
                // override wins. For example, with overrides on Base and Derived,
                // GetMeta(typeof(Derived)) returns Derived's; with only Base's, it returns Base's.
                for (var t = entityType; t != null; t = t.BaseType)
                {
                    PropertyMetadata<T> m;
                    if (_overrides.TryGetValue(t, out m)) return m;
                }
            }
            return this.Meta;
        }

        public virtual object GetDefaultValue(object owner)
        {
            // Overrides are consulted only when there are some and an owner is given; the owner's
            // runtime type selects the override. Otherwise the default captured at construction is
            // returned.
            if (_overrides != null && owner != null) return this.GetMeta(owner.GetType()).DefaultValue;
            return _default;
        }

        public override string ToString() { return this.OwnerType.Name + "." + this.Name; }
    }

    /// <summary>
    /// 计算得出值的属性（视图属性、只读属性）。
    /// </summary>
    internal interface IComputedProperty : IManagedProperty
    {
        object Compute(Entity owner);
    }

    /// <summary>
    /// 有依赖属性的只读属性
    /// </summary>
    internal interface IDependentProperty : IManagedProperty
    {
        IManagedProperty[] Dependencies { get; }
    }

    /// <summary>
    /// 由计算函数得出值的只读属性（RegisterReadOnly）
    /// </summary>
    internal interface IReadonlyProperty : IManagedProperty
    {
    }

    /// <summary>
    /// 视图属性
    /// </summary>
    internal interface IViewProperty : IManagedProperty
    {
        string RootPropertyName { get; }
    }

    /// <summary>
    /// 视图属性：沿引用路径（如 p =&gt; p.Item.Code）读取值。
    /// </summary>
    [Serializable]
    public class ViewProperty<T> : Property<T>, IComputedProperty, IViewProperty
    {
        private readonly MemberInfo[] _path;
        private readonly Func<object, object> _compiled;

        /// <summary>
        /// No metadata is passed to the base, so the default returned when the path cannot be
        /// followed is default(T).
        /// </summary>
        internal ViewProperty(Type ownerType, string name, LambdaExpression path)
            : base(ownerType, ownerType, name, null, false)
        {
            this.ViewPath = path;
            // A plain member chain starting at the lambda parameter is read by reflection. Any
            // other body is compiled into a delegate over object by replacing the parameter with a
            // cast from an object argument.
            _path = PathOf(path.Body, path.Parameters[0]);
            if (_path == null)
            {
                var p = Expression.Parameter(typeof(object), "o");
                var body = new ReplaceVisitor(path.Parameters[0], Expression.Convert(p, path.Parameters[0].Type)).Visit(path.Body);
                _compiled = Expression.Lambda<Func<object, object>>(Expression.Convert(body, typeof(object)), p).Compile();
            }
            else
            {
                // RootPropertyName is set only for member-chain paths; for compiled paths it stays
                // null.
                this.RootPropertyName = _path[0].Name;
            }
        }

        /// <summary>视图路径</summary>
        public LambdaExpression ViewPath { get; private set; }

        /// <summary>路径的第一段（通常是一个引用属性）</summary>
        public string RootPropertyName { get; private set; }

        /// <summary>路径的属性名，如 "Item.Code"</summary>
        public string PathText
        {
            // For p => p.Item.Code this yields "Item.Code". A compiled path falls back to the
            // expression body's text.
            get { return _path == null ? this.ViewPath.Body.ToString() : string.Join(".", _path.Select(m => m.Name)); }
        }

        public override bool IsReadOnly { get { return true; } }

        object IComputedProperty.Compute(Entity owner)
        {
            if (_path == null)
            {
                // A NullReferenceException inside the compiled body, such as a null reference met
                // partway along, becomes the default value instead of propagating.
                try { return _compiled(owner); }
                catch (NullReferenceException) { return this.DefaultValue; }
            }
            object current = owner;
            foreach (var m in _path)
            {
                // Reading stops at the first null step and returns the default. For example, with
                // Item null, p.Item.Code returns DefaultValue without reading Code.
                if (current == null) return this.DefaultValue;
                var pi = m as PropertyInfo;
                current = pi != null ? pi.GetValue(current) : ((FieldInfo)m).GetValue(current);
            }
            // The value is returned as read and is not converted to T; only a null final value is
            // replaced by the default.
            return current ?? this.DefaultValue;
        }

        private static MemberInfo[] PathOf(Expression body, ParameterExpression root)
        {
            var list = new List<MemberInfo>();
            var e = body;
            while (e is UnaryExpression && e.NodeType == ExpressionType.Convert) e = ((UnaryExpression)e).Operand;
            while (e is MemberExpression)
            {
                var m = (MemberExpression)e;
                // The chain is visited from the outermost member inward, so inserting at the front
                // leaves the list ordered from the root. For example, p => (object)p.Item.Code
                // gives [Item, Code].
                list.Insert(0, m.Member);
                e = m.Expression;
                while (e is UnaryExpression && (e.NodeType == ExpressionType.Convert || e.NodeType == ExpressionType.TypeAs)) e = ((UnaryExpression)e).Operand;
            }
            // The chain must end exactly at the lambda's parameter and contain at least one
            // member. A static member (whose Expression is null) or a method call yields null, and
            // the path is then compiled.
            return e == root && list.Count > 0 ? list.ToArray() : null;
        }

        private class ReplaceVisitor : ExpressionVisitor
        {
            private readonly Expression _from, _to;
            public ReplaceVisitor(Expression from, Expression to) { _from = from; _to = to; }
            /// <summary>
            /// Nodes are matched by reference; a matched node is replaced without visiting its
            /// children.
            /// </summary>
            public override Expression Visit(Expression node) { return node == _from ? _to : base.Visit(node); }
        }
    }

    /// <summary>
    /// 只读属性：值由委托算出，依赖的属性改变时一起通知改变。
    /// </summary>
    [Serializable]
    public class ReadOnlyProperty<T> : Property<T>, IComputedProperty, IDependentProperty, IReadonlyProperty
    {
        private readonly Func<object, T> _getter;

        internal ReadOnlyProperty(Type ownerType, Type declareType, string name, Func<object, T> getter, IManagedProperty[] dependencies, bool isExtension)
            : base(ownerType, declareType, name, null, isExtension)
        {
            _getter = getter;
            // A null dependency list becomes an empty array, so Dependencies is never null.
            this.Dependencies = dependencies ?? new IManagedProperty[0];
        }

        /// <summary>依赖的属性</summary>
        public IManagedProperty[] Dependencies { get; private set; }

        public override bool IsReadOnly { get { return true; } }

        object IComputedProperty.Compute(Entity owner)
        {
            // The owner goes to the getter wrapped by P<TEntity>, which casts it to TEntity; an
            // owner of another type fails that cast.
            return _getter(owner);
        }
    }

    /// <summary>
    /// 引用 Id 属性
    /// </summary>
    public interface IRefIdProperty : IManagedProperty
    {
        /// <summary>引用类型</summary>
        ReferenceType ReferenceType { get; }
        /// <summary>键的类型（如 double）</summary>
        Type KeyType { get; }
        /// <summary>CLR 属性是否可空</summary>
        bool Nullable { get; }
        /// <summary>对应的引用实体属性</summary>
        IRefEntityProperty RefEntityProperty { get; }
        /// <summary>引用的实体类型</summary>
        Type RefEntityType { get; }
        /// <summary>是否为对父实体的引用</summary>
        bool IsParentReference { get; }
    }

    /// <summary>
    /// 引用实体属性
    /// </summary>
    public interface IRefEntityProperty : IManagedProperty
    {
        IRefIdProperty RefIdProperty { get; }
        Type RefEntityType { get; }
    }

    /// <summary>
    /// 列表属性
    /// </summary>
    public interface IListProperty : IManagedProperty
    {
        /// <summary>列表中实体的类型</summary>
        Type ItemType { get; }
        HasManyType HasManyType { get; }
        ListPropertyMeta ListMeta { get; }
    }

    /// <summary>
    /// 引用 Id 属性的实现。
    /// </summary>
    [Serializable]
    public class RefIdProperty : IRefIdProperty, IPropertyChangedCallbackOwner
    {
        internal RefIdProperty(Type ownerType, Type declareType, string name, Type propertyType, Type keyType, ReferenceType referenceType, bool isExtension)
        {
            this.OwnerType = ownerType;
            this.DeclareType = declareType ?? ownerType;
            this.Name = name;
            this.PropertyType = propertyType;
            this.KeyType = keyType;
            this.ReferenceType = referenceType;
            this.IsExtension = isExtension;
            // Reference types and Nullable<T> count as nullable. For example, double gives false,
            // while double? and object give true.
            this.Nullable = !propertyType.IsValueType || System.Nullable.GetUnderlyingType(propertyType) != null;
            this.GlobalIndex = ManagedPropertyRepository.NextIndex();
        }

        public string Name { get; private set; }
        public Type PropertyType { get; private set; }
        public Type OwnerType { get; private set; }
        public Type DeclareType { get; private set; }
        public bool IsExtension { get; private set; }
        public int GlobalIndex { get; private set; }
        public bool IsReadOnly { get { return false; } }
        public ReferenceType ReferenceType { get; private set; }
        public Type KeyType { get; private set; }
        /// <summary>
        /// The setter is internal so that RegisterRefId with notNull can replace the inferred value
        /// after construction.
        /// </summary>
        public bool Nullable { get; internal set; }
        /// <summary>
        /// Set either by the RefEntityProperty constructor that pairs with this id or lazily by the
        /// entity property's RefIdProperty getter.
        /// </summary>
        public IRefEntityProperty RefEntityProperty { get; internal set; }

        /// <summary>Id 变更后调用（参数为属性所在的对象与变更参数）</summary>
        internal Action<ManagedPropertyObject, ManagedPropertyChangedEventArgs> PropertyChangedCallBack { get; set; }

        void IPropertyChangedCallbackOwner.OnValueChanged(ManagedPropertyObject owner, ManagedPropertyChangedEventArgs e)
        {
            var cb = this.PropertyChangedCallBack;
            if (cb != null) cb(owner, e);
        }

        double? IPropertyChangedCallbackOwner.MinValue { get { return null; } }
        double? IPropertyChangedCallbackOwner.MaxValue { get { return null; } }
        /// <summary>
        /// Null until a reference entity property has been paired with this id.
        /// </summary>
        public Type RefEntityType { get { return this.RefEntityProperty == null ? null : this.RefEntityProperty.RefEntityType; } }
        /// <summary>扩展引用时，是否自动创建</summary>
        public bool IsAutoCreate { get; internal set; }
        /// <summary>扩展引用时，是否必填</summary>
        public bool IsRequired { get; internal set; }

        public bool IsParentReference
        {
            get
            {
                // Only the listed members count as parent references; Normal and every other
                // member return false.
                switch (this.ReferenceType)
                {
                    case ReferenceType.Parent:
                    case ReferenceType.Parental:
                    case ReferenceType.ParentChild:
                    case ReferenceType.ParentEntity:
                    case ReferenceType.PrimaryParent:
                    case ReferenceType.InParent:
                    case ReferenceType.LinkedParent:
                    case ReferenceType.ChildParent:
                    case ReferenceType.MasterDetail:
                    case ReferenceType.Composition:
                    case ReferenceType.TreeParent:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>非可空键的默认值（如 0d），可空时为 null</summary>
        public object DefaultValue
        {
            // A new value is created on every read. For a double key this gives 0d; when Nullable
            // is true the result is null.
            get { return this.Nullable ? null : Activator.CreateInstance(this.PropertyType); }
        }

        public object GetDefaultValue(object owner) { return this.DefaultValue; }

        public override string ToString() { return this.OwnerType.Name + "." + this.Name; }
    }

    /// <summary>
    /// 引用实体属性：与一个引用 Id 属性成对，读写实体时同步 Id。
    /// </summary>
    [Serializable]
    public class RefEntityProperty<TEntity> : Property<TEntity>, IRefEntityProperty
    {
        internal RefEntityProperty(Type ownerType, Type declareType, string name, IRefIdProperty idProperty, bool isExtension)
            : base(ownerType, declareType, name, null, isExtension)
        {
            // Linking back is done only for the concrete RefIdProperty, since IRefIdProperty
            // exposes no setter for RefEntityProperty.
            _refIdProperty = idProperty;
            var rid = idProperty as RefIdProperty;
            if (rid != null) rid.RefEntityProperty = this;
        }

        private IRefIdProperty _refIdProperty;

        /// <summary>
        /// 对应的引用 Id 属性。注册时为空（Id 属性的字段写在后面）时，按“属性名 + Id”找到并关联。
        /// </summary>
        public IRefIdProperty RefIdProperty
        {
            // When no id was given, the id is looked up on OwnerType under this name plus "Id"
            // (for example "Customer" gives "CustomerId"). A hit is cached and linked back only if
            // that id has no entity property yet; a miss leaves the field null, so the lookup runs
            // again on the next read.
            get
            {
                if (_refIdProperty == null)
                {
                    var found = ManagedPropertyRepository.Find(this.OwnerType, this.Name + "Id") as IRefIdProperty;
                    if (found != null)
                    {
                        _refIdProperty = found;
                        var rid = found as RefIdProperty;
                        if (rid != null && rid.RefEntityProperty == null) rid.RefEntityProperty = this;
                    }
                }
                return _refIdProperty;
            }
        }
        public Type RefEntityType { get { return typeof(TEntity); } }

        /// <summary>
        /// 扩展引用属性的延迟注册（RegisterExtensionRef 未写实体类型时）。
        /// </summary>
        public static implicit operator RefEntityProperty<TEntity>(PendingExtensionRef pending)
        {
            if (pending == null) return null;
            var p = new RefEntityProperty<TEntity>(pending.OwnerType, pending.DeclareType, pending.Name, pending.IdProperty, true);
            ManagedPropertyRepository.Register(p);
            return p;
        }
    }

    /// <summary>
    /// 列表属性
    /// </summary>
    [Serializable]
    public class ListProperty<TList> : Property<TList>, IListProperty
    {
        internal ListProperty(Type ownerType, Type declareType, string name, ListPropertyMeta meta, bool isExtension)
            : base(ownerType, declareType, name, null, isExtension)
        {
            // Without metadata the list uses a fresh ListPropertyMeta, which makes HasManyType
            // Composition.
            this.ListMeta = meta ?? new ListPropertyMeta();
            // ItemType is derived from TList by EntityList.GetItemType when the property is
            // constructed.
            this.ItemType = EntityList.GetItemType(typeof(TList));
        }

        public Type ItemType { get; private set; }
        public ListPropertyMeta ListMeta { get; private set; }
        public HasManyType HasManyType { get { return this.ListMeta.HasManyType; } }

        /// <summary>
        /// 扩展列表属性的延迟注册（RegisterExtensionList 未写列表类型时）。
        /// </summary>
        public static implicit operator ListProperty<TList>(PendingExtensionList pending)
        {
            // As with the reference conversion, every conversion registers a new list property,
            // and a null pending converts to null.
            if (pending == null) return null;
            var p = new ListProperty<TList>(pending.OwnerType, pending.DeclareType, pending.Name, pending.Meta, true);
            ManagedPropertyRepository.Register(p);
            return p;
        }
    }

    /// <summary>
    /// 尚未确定实体类型的扩展引用注册，赋给 RefEntityProperty&lt;T&gt; 字段时完成。
    /// </summary>
    public sealed class PendingExtensionRef
    {
        internal Type OwnerType, DeclareType;
        internal string Name;
        internal IRefIdProperty IdProperty;
    }

    /// <summary>
    /// 尚未确定列表类型的扩展列表注册，赋给 ListProperty&lt;T&gt; 字段时完成。
    /// </summary>
    public sealed class PendingExtensionList
    {
        internal Type OwnerType, DeclareType;
        internal string Name;
        internal ListPropertyMeta Meta;
    }

    /// <summary>
    /// 为实体类型 TEntity 注册托管属性。
    /// </summary>
    public static class P<TEntity>
    {
        /// <summary>
        /// 取 e => e.Xxx 所指属性在 TEntity 上注册的托管属性（含基类、扩展属性）；没有注册时抛出异常。
        /// </summary>
        public static IManagedProperty GetProperty<TProperty>(Expression<Func<TEntity, TProperty>> propertyExp)
        {
            // The lookup is against typeof(TEntity), and only the last member name of the lambda
            // is used.
            var name = NameOf(propertyExp);
            var property = ManagedPropertyRepository.Find(typeof(TEntity), name);
            if (property == null) throw new ArgumentException("类型 " + typeof(TEntity).FullName + " 没有注册托管属性 " + name);
            return property;
        }

        /// <summary>
        /// Every unary node is stripped and only the outermost member name is kept. For example, e
        /// =&gt; e.Item.Code gives "Code", not "Item.Code".
        /// </summary>
        private static string NameOf(LambdaExpression expression)
        {
            var body = expression.Body;
            while (body is UnaryExpression) body = ((UnaryExpression)body).Operand;
            var m = body as MemberExpression;
            if (m == null) throw new ArgumentException("属性表达式必须是成员访问，如 e => e.Name。");
            return m.Member.Name;
        }

        /// <summary>
        /// Returns the member's declared type rather than the lambda's return type. For example, e
        /// =&gt; (object)e.CustomerId on a double? property gives double?, not object. Non-member
        /// bodies fall back to the body's type.
        /// </summary>
        private static Type MemberTypeOf(LambdaExpression expression)
        {
            var body = expression.Body;
            while (body is UnaryExpression) body = ((UnaryExpression)body).Operand;
            var m = body as MemberExpression;
            if (m != null)
            {
                var pi = m.Member as PropertyInfo;
                if (pi != null) return pi.PropertyType;
                var fi = m.Member as FieldInfo;
                if (fi != null) return fi.FieldType;
            }
            return expression.Body.Type;
        }

        /// <summary>
        /// Registers the instance and returns the same instance, keeping its concrete type for the
        /// caller's field.
        /// </summary>
        private static TP Add<TP>(TP property) where TP : IManagedProperty
        {
            ManagedPropertyRepository.Register(property);
            return property;
        }

        #region 一般属性

        /// <summary>
        /// Owner and declaring type are both TEntity, and the property is not marked as an
        /// extension.
        /// </summary>
        public static Property<TProperty> Register<TProperty>(Expression<Func<TEntity, TProperty>> propertyExp)
        {
            return Add(new Property<TProperty>(typeof(TEntity), typeof(TEntity), NameOf(propertyExp), null, false));
        }

        public static Property<TProperty> Register<TProperty>(Expression<Func<TEntity, TProperty>> propertyExp, PropertyMetadata<TProperty> meta)
        {
            return Add(new Property<TProperty>(typeof(TEntity), typeof(TEntity), NameOf(propertyExp), meta, false));
        }

        /// <summary>值变更后调用 <paramref name="propertyChangedCallBack"/>（参数为属性所在的对象与变更参数）的属性</summary>
        public static Property<TProperty> Register<TProperty>(Expression<Func<TEntity, TProperty>> propertyExp, Action<ManagedPropertyObject, ManagedPropertyChangedEventArgs> propertyChangedCallBack)
            => Register(propertyExp, new PropertyMetadata<TProperty> { PropertyChangedCallBack = propertyChangedCallBack });

        public static Property<TProperty> Register<TProperty>(Expression<Func<TEntity, TProperty>> propertyExp, TProperty defaultValue)
        {
            return Add(new Property<TProperty>(typeof(TEntity), typeof(TEntity), NameOf(propertyExp), new PropertyMetadata<TProperty>(defaultValue), false));
        }

        /// <summary>
        /// 只读属性：值由 getter 算出。
        /// </summary>
        public static Property<TProperty> RegisterReadOnly<TProperty>(Expression<Func<TEntity, TProperty>> propertyExp, Func<TEntity, TProperty> getter, params IManagedProperty[] dependencies)
        {
            // The typed getter is wrapped so that descriptors can call it with an object owner.
            return Add(new ReadOnlyProperty<TProperty>(typeof(TEntity), typeof(TEntity), NameOf(propertyExp), o => getter((TEntity)o), dependencies, false));
        }

        /// <summary>
        /// 视图属性：沿引用路径读取值。
        /// </summary>
        public static Property<TProperty> RegisterView<TProperty>(Expression<Func<TEntity, TProperty>> propertyExp, Expression<Func<TEntity, object>> inputStream)
        {
            return Add(new ViewProperty<TProperty>(typeof(TEntity), NameOf(propertyExp), inputStream));
        }

        /// <summary>
        /// 视图属性，并写明路径所指的实体类型（路径本身已定出该类型，读取只按路径）。
        /// </summary>
        public static Property<TProperty> RegisterView<TProperty>(Expression<Func<TEntity, TProperty>> propertyExp, Expression<Func<TEntity, object>> inputStream, Type viewEntityType)
        {
            return RegisterView(propertyExp, inputStream);
        }

        #endregion

        #region 引用属性

        private static IRefIdProperty RefId(LambdaExpression propertyExp, Type keyType, ReferenceType referenceType)
        {
            var type = MemberTypeOf(propertyExp);
            // The key type is taken from the caller when given; otherwise it is the member type
            // with Nullable<> removed. For example, a double? member gives double, while
            // PropertyType stays double?.
            return Add(new RefIdProperty(typeof(TEntity), typeof(TEntity), NameOf(propertyExp), type, keyType ?? (Nullable.GetUnderlyingType(type) ?? type), referenceType, false));
        }

        public static IRefIdProperty RegisterRefId<TKey>(Expression<Func<TEntity, TKey?>> getExpression, ReferenceType referenceType = ReferenceType.Normal)
            where TKey : struct
        {
            // This overload passes typeof(TKey) explicitly, so the key is TKey even though the
            // lambda returns TKey?.
            return RefId(getExpression, typeof(TKey), referenceType);
        }

        public static IRefIdProperty RegisterRefId<TKey>(Expression<Func<TEntity, TKey>> getExpression, ReferenceType referenceType = ReferenceType.Normal)
        {
            return RefId(getExpression, null, referenceType);
        }

        public static IRefIdProperty RegisterRefId(Expression<Func<TEntity, object>> getExpression, ReferenceType referenceType = ReferenceType.Normal)
        {
            return RefId(getExpression, null, referenceType);
        }

        /// <summary>引用 Id 属性，notNull 指明引用是否必填（不按 Id 的类型推断）</summary>
        public static IRefIdProperty RegisterRefId<TKey>(Expression<Func<TEntity, TKey>> getExpression, ReferenceType referenceType, bool notNull)
        {
            var property = (RefIdProperty)RefId(getExpression, null, referenceType);
            // Overrides the nullability inferred from the member type; DefaultValue follows this
            // flag from then on.
            property.Nullable = !notNull;
            return property;
        }

        /// <summary>引用 Id 属性，带引用类型与 Id 变更回调</summary>
        public static IRefIdProperty RegisterRefId<TKey>(Expression<Func<TEntity, TKey>> getExpression, RegisterRefIdArgs<TKey> args)
        {
            var property = (RefIdProperty)RefId(getExpression, null, args.ReferenceType);
            // The callback is attached after the property has already been registered.
            property.PropertyChangedCallBack = args.PropertyChangedCallBack;
            return property;
        }

        public static RefEntityProperty<TRefEntity> RegisterRef<TRefEntity>(Expression<Func<TEntity, TRefEntity>> propertyExp, IRefIdProperty refIdProperty)
        {
            // refIdProperty may be null; RefEntityProperty then resolves the id later by the "Name
            // + Id" rule.
            return Add(new RefEntityProperty<TRefEntity>(typeof(TEntity), typeof(TEntity), NameOf(propertyExp), refIdProperty, false));
        }

        #endregion

        #region 列表属性

        public static ListProperty<TList> RegisterList<TList>(Expression<Func<TEntity, TList>> propertyExp)
        {
            return Add(new ListProperty<TList>(typeof(TEntity), typeof(TEntity), NameOf(propertyExp), null, false));
        }

        public static ListProperty<TList> RegisterList<TList>(Expression<Func<TEntity, TList>> propertyExp, ListPropertyMeta meta)
        {
            return Add(new ListProperty<TList>(typeof(TEntity), typeof(TEntity), NameOf(propertyExp), meta, false));
        }

        #endregion

        #region 扩展属性

        public static Property<TProperty> RegisterExtension<TProperty>(string propertyName, Type declareType)
        {
            // Extension properties are named by string rather than by lambda. A null declareType
            // falls back to TEntity in the constructor.
            return Add(new Property<TProperty>(typeof(TEntity), declareType, propertyName, null, true));
        }

        public static Property<TProperty> RegisterExtension<TProperty>(string propertyName, Type declareType, PropertyMetadata<TProperty> meta)
        {
            return Add(new Property<TProperty>(typeof(TEntity), declareType, propertyName, meta, true));
        }

        public static Property<TProperty> RegisterExtension<TProperty>(string propertyName, Type declareType, TProperty defaultValue)
        {
            return Add(new Property<TProperty>(typeof(TEntity), declareType, propertyName, new PropertyMetadata<TProperty>(defaultValue), true));
        }

        public static Property<TProperty> RegisterExtensionReadOnly<TProperty>(string propertyName, Type declaringType, Func<TEntity, TProperty> getFuntion, params IManagedProperty[] belongPropertys)
        {
            return Add(new ReadOnlyProperty<TProperty>(typeof(TEntity), declaringType, propertyName, o => getFuntion((TEntity)o), belongPropertys, true));
        }

        public static IRefIdProperty RegisterExtensionRefId<TKey>(string propertyName, Type declareType, ReferenceType referenceType = ReferenceType.Normal, bool isAutoCreate = false, bool isRequired = false)
            where TKey : struct
        {
            // PropertyType is always TKey?, so the id is nullable and its DefaultValue is null.
            // IsAutoCreate and IsRequired are set before registration.
            var p = new RefIdProperty(typeof(TEntity), declareType, propertyName, typeof(TKey?), typeof(TKey), referenceType, true) { IsAutoCreate = isAutoCreate, IsRequired = isRequired };
            return Add(p);
        }

        public static RefEntityProperty<TRefEntity> RegisterExtensionRef<TRefEntity>(string propertyName, Type declareType, IRefIdProperty refIdProperty)
        {
            return Add(new RefEntityProperty<TRefEntity>(typeof(TEntity), declareType, propertyName, refIdProperty, true));
        }

        public static PendingExtensionRef RegisterExtensionRef(string propertyName, Type declareType, IRefIdProperty refIdProperty)
        {
            // Nothing is registered here; registration happens when the result is converted to a
            // RefEntityProperty<T> field.
            return new PendingExtensionRef { OwnerType = typeof(TEntity), DeclareType = declareType, Name = propertyName, IdProperty = refIdProperty };
        }

        public static ListProperty<TList> RegisterExtensionList<TList>(string propertyName, Type declareType, ListPropertyMeta meta = null)
        {
            return Add(new ListProperty<TList>(typeof(TEntity), declareType, propertyName, meta, true));
        }

        public static PendingExtensionList RegisterExtensionList(string propertyName, Type declareType, ListPropertyMeta meta = null)
        {
            // Nothing is registered here either; the property is created and registered when the
            // result is converted to a ListProperty<T>.
            return new PendingExtensionList { OwnerType = typeof(TEntity), DeclareType = declareType, Name = propertyName, Meta = meta };
        }

        #endregion
    }
}
