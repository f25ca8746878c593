/*
 * Holds the view metadata for one entity and view group, plus the fluent API that configs use to
 * fill it. EntityViewMeta keeps all its data in a private ViewState object. A subclass built with
 * the protected sharing constructor therefore reads and writes the same properties, label and
 * ordering counter as the view it wraps. EntityViewMeta<T> uses this to see a subclass view
 * through a base type, and it adds an expression-based Property. Property(name) finds or creates
 * an EntityPropertyViewMeta through the virtual CreatePropertyViewMeta and OnPropertyAdded hooks.
 * OrderProperties numbers the properties referenced inside a using scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.MetaModel.View
{
    /// <summary>
    /// 一个实体类型在一个视图组（列表视图、明细视图或扩展视图）中的视图元数据：
    /// 显示哪些属性、在哪里显示、标签、顺序与数据源。只是服务器保存的元数据，不依赖界面技术。
    /// </summary>
    public class EntityViewMeta
    {
        /// <summary>
        /// All mutable state lives here rather than in fields, so two views that share one
        /// ViewState see each other's changes. The list fields are readonly references, but their
        /// contents change.
        /// </summary>
        private sealed class ViewState
        {
            public Type EntityType;
            public string ViewGroup;
            public string Label;
            public int? OrderNo;
            public readonly List<EntityPropertyViewMeta> Properties = new List<EntityPropertyViewMeta>();
            public readonly List<string> ExtendViewGroups = new List<string>();
            public readonly List<Type> AuthorizeNodes = new List<Type>();
            public readonly List<ChildrenPropertyViewMeta> ChildrenProperties = new List<ChildrenPropertyViewMeta>();
        }

        private readonly ViewState _state;

        /// <summary>
        /// Label falls back to the type name when the entity type has neither [Label] nor
        /// [DisplayName]. A null viewGroup is stored as it is.
        /// </summary>
        public EntityViewMeta(Type entityType, string viewGroup)
        {
            if (entityType == null) throw new ArgumentNullException(nameof(entityType));
            _state = new ViewState
            {
                EntityType = entityType,
                ViewGroup = viewGroup,
                Label = ViewMetaHelper.GetLabel(entityType) ?? entityType.Name
            };
        }

        /// <summary>
        /// 与另一个视图共用同一份元数据（基类的视图配置配置子类的视图时使用）
        /// </summary>
        protected EntityViewMeta(EntityViewMeta shared)
        {
            // Only the ViewState reference is taken over, so later Property, Label or
            // OrderProperties calls through either instance update both views.
            _state = (shared ?? throw new ArgumentNullException(nameof(shared)))._state;
        }

        /// <summary>
        /// 实体类型
        /// </summary>
        public Type EntityType => _state.EntityType;

        /// <summary>
        /// 视图组名称
        /// </summary>
        public string ViewGroup => _state.ViewGroup;

        /// <summary>
        /// 实体的元数据
        /// </summary>
        public EntityMeta EntityMeta => CommonModel.Entities.Find(this.EntityType);

        /// <summary>
        /// 授权时随本实体一起授权的实体类型
        /// </summary>
        public List<Type> AuthorizeNodes => _state.AuthorizeNodes;

        /// <summary>
        /// 视图中显示的子列表
        /// </summary>
        public List<ChildrenPropertyViewMeta> ChildrenProperties => _state.ChildrenProperties;

        /// <summary>
        /// 视图标题，默认为实体的标签
        /// </summary>
        public string Label
        {
            get => _state.Label;
            set => _state.Label = value;
        }

        private List<EntityPropertyViewMeta> _properties => _state.Properties;
        private List<string> _extendViewGroups => _state.ExtendViewGroups;
        /// <summary>
        /// This is the running counter for OrderProperties; null means no ordering scope is active.
        /// </summary>
        private int? _orderNo
        {
            get => _state.OrderNo;
            set => _state.OrderNo = value;
        }

        /// <summary>
        /// 视图中的属性，按 OrderNo 排序（未排序的在后，按声明顺序）
        /// </summary>
        public EntityPropertyViewMetaList EntityProperties =>
            new EntityPropertyViewMetaList(this, _properties.Select((p, i) => (p, i)).OrderBy(x => x.p.OrderNo ?? int.MaxValue).ThenBy(x => x.i).Select(x => x.p));

        /// <summary>
        /// 视图中的属性（排好序的一份）；Add 把属性加入视图
        /// </summary>
        public class EntityPropertyViewMetaList : List<EntityPropertyViewMeta>
        {
            private readonly EntityViewMeta _owner;

            /// <summary>
            /// EntityProperties hands in a sequence sorted by OrderNo, with null treated as
            /// int.MaxValue and ties kept in insertion order. For example, A(OrderNo 2), B(null)
            /// and C(1), added in that order, come out as C, A, B.
            /// </summary>
            internal EntityPropertyViewMetaList(EntityViewMeta owner, IEnumerable<EntityPropertyViewMeta> properties) : base(properties)
            {
                _owner = owner;
            }

            /// <summary>把属性加入视图（及这份列表）</summary>
            public new void Add(EntityPropertyViewMeta property)
            {
                // EntityProperties builds a new sorted list on every read, so adding to this copy
                // alone would be lost. The property is therefore also put in the view's own list,
                // and the hook runs. Unlike Property(name), this path does not look for an
                // existing entry with the same name.
                base.Add(property);
                _owner._properties.Add(property);
                _owner.OnPropertyAdded(property);
            }
        }

        /// <summary>
        /// 配置声明的扩展视图组
        /// </summary>
        public IReadOnlyList<string> ExtendsionViewGroups => _extendViewGroups;

        /// <summary>
        /// 声明扩展视图组（视图配置对每个组再执行一次）
        /// </summary>
        public EntityViewMeta DeclareExtendViewGroup(params string[] viewGroups)
        {
            // Null or empty names and names already declared are skipped, so repeated declarations
            // leave one entry each. First-declaration order is kept, and CreateAll visits the
            // groups in that order.
            foreach (var viewGroup in viewGroups)
                if (!viewGroup.IsNullOrEmpty() && !_extendViewGroups.Contains(viewGroup))
                    _extendViewGroups.Add(viewGroup);
            return this;
        }

        /// <summary>
        /// 按名称找视图中的属性，找不到时为空
        /// </summary>
        public EntityPropertyViewMeta FindProperty(string name) => _properties.FirstOrDefault(p => p.Name == name);

        /// <summary>
        /// 把属性加入视图（已在视图中时返回它），默认在所有地方显示
        /// </summary>
        public EntityPropertyViewMeta Property(string name)
        {
            // An empty name throws ArgumentNullException, the same as null.
            if (name.IsNullOrEmpty()) throw new ArgumentNullException(nameof(name));
            // Names match by ordinal equality. A repeated call returns the existing meta and keeps
            // its label, visibility and other settings.
            var meta = this.FindProperty(name);
            if (meta == null)
            {
                // The name may resolve to a managed property, a CLR property, or both. The managed
                // one supplies the value type when it exists; otherwise the CLR one does.
                var managed = ManagedPropertyRepository.Find(this.EntityType, name);
                var clr = CYVIVO.Domain.EntityReflection.FindProperty(this.EntityType, name);
                if (managed == null && clr == null)
                    throw new InvalidOperationException($"实体 {this.EntityType.FullName} 没有属性 {name}");
                // The label comes from [Label] on an XxxProperty field or from the CLR property's
                // attributes; otherwise the bare name is used.
                meta = this.CreatePropertyViewMeta(name, managed, managed?.PropertyType ?? clr.PropertyType,
                    ViewMetaHelper.GetPropertyLabel(this.EntityType, name) ?? name);
                _properties.Add(meta);
                this.OnPropertyAdded(meta);
            }
            // Inside an OrderProperties scope, every call takes the next number, even for a
            // property already added. With startOrderNo 1, the calls A, B, A leave B at 2 and A at
            // 3. Outside a scope, OrderNo is left as it is.
            if (_orderNo.HasValue) meta.OrderNo = _orderNo++;
            return meta;
        }

        /// <summary>
        /// 创建视图中一个属性的元数据（界面的视图创建它自己的属性元数据）
        /// </summary>
        protected virtual EntityPropertyViewMeta CreatePropertyViewMeta(string name, IManagedProperty property, Type propertyType, string label)
            => new EntityPropertyViewMeta(this, name, property, propertyType, label);

        /// <summary>
        /// 属性第一次加入视图之后
        /// </summary>
        protected virtual void OnPropertyAdded(EntityPropertyViewMeta property) { }

        /// <summary>
        /// 把托管属性加入视图
        /// </summary>
        public EntityPropertyViewMeta Property(IManagedProperty property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            // Only property.Name is used; the property is then resolved by name exactly as in
            // Property(string).
            return this.Property(property.Name);
        }

        /// <summary>
        /// 在 using 块内加入（或再次引用）的属性依次排序，从 <paramref name="startOrderNo"/> 开始
        /// </summary>
        public IDisposable OrderProperties(int startOrderNo = 1)
        {
            // The counter value at entry, possibly null, is restored on Dispose. For example, if
            // an outer scope has reached 3 and an inner scope runs from 10, the outer numbering
            // goes on at 3 once the inner scope ends.
            var previous = _orderNo;
            _orderNo = startOrderNo;
            return new Scope(() => _orderNo = previous);
        }

        private sealed class Scope : IDisposable
        {
            private Action _end;
            public Scope(Action end) { _end = end; }
            /// <summary>
            /// Clearing _end makes a second Dispose do nothing, so a double dispose cannot reset
            /// the counter again.
            /// </summary>
            public void Dispose() { _end?.Invoke(); _end = null; }
        }

        /// <summary>
        /// Gives TypeName.ViewGroup, with an empty group part when ViewGroup is null.
        /// </summary>
        public override string ToString() => $"{this.EntityType.Name}.{this.ViewGroup}";
    }

    /// <summary>
    /// 视图中显示的一个子列表
    /// </summary>
    public class ChildrenPropertyViewMeta
    {
        /// <summary>子列表属性的元数据</summary>
        public EntityPropertyMeta PropertyMeta { get; set; }

        /// <summary>子列表附加显示的界面类型</summary>
        public AttachViewType? AttachType { get; set; }

        /// <summary>标签</summary>
        public string Label { get; set; }

        /// <summary>子列表使用的视图组（为空时为列表视图）</summary>
        public string ViewGroup { get; set; }

        /// <summary>是否显示</summary>
        public bool IsVisible { get; set; } = true;

        /// <summary>是否只读</summary>
        public bool IsReadonly { get; set; }

        /// <summary>顺序号</summary>
        public double OrderNo { get; set; }
    }

    /// <summary>
    /// 实体 <typeparamref name="T"/> 的视图元数据，可用表达式指定属性
    /// </summary>
    public class EntityViewMeta<T> : EntityViewMeta
    {
        public EntityViewMeta(string viewGroup) : base(typeof(T), viewGroup) { }

        /// <summary>
        /// 以 <typeparamref name="T"/> 的视角使用另一个视图的元数据（该视图的实体类型是 T 或其子类）
        /// </summary>
        public EntityViewMeta(EntityViewMeta shared) : base(shared)
        {
            // The base constructor has already shared the state, and a null shared has already
            // thrown there. The shared view's entity may be T or a subclass of T; a view of a base
            // type of T is rejected.
            if (!typeof(T).IsAssignableFrom(shared.EntityType))
                throw new ArgumentException($"{shared.EntityType.Name} 的视图不能作为 {typeof(T).Name} 的视图使用");
        }

        /// <summary>
        /// 把属性加入视图：View.Property(p =&gt; p.Name)
        /// </summary>
        public EntityPropertyViewMeta Property<TProperty>(Expression<Func<T, TProperty>> property)
            => this.Property(ViewMetaHelper.GetMemberName(property));
    }

    /// <summary>
    /// 视图中一个属性的元数据
    /// </summary>
    public partial class EntityPropertyViewMeta
    {
        protected internal EntityPropertyViewMeta(EntityViewMeta owner, string name, IManagedProperty property, Type propertyType, string label)
        {
            this.Owner = owner;
            this.Name = name;
            this.ManagedProperty = property;
            this.PropertyType = propertyType;
            this.Label = label;
            // New properties start visible everywhere; Hide or Show(where) narrows this.
            this.ShowInWhere = ShowInWhere.All;
        }

        /// <summary>
        /// 所在的视图
        /// </summary>
        public EntityViewMeta Owner { get; }

        /// <summary>
        /// 属性名
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// 托管属性（普通 CLR 属性时为空）
        /// </summary>
        public IManagedProperty ManagedProperty { get; }

        /// <summary>
        /// 属性值类型
        /// </summary>
        public Type PropertyType { get; set; }

        /// <summary>
        /// 标签
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// 在哪里显示
        /// </summary>
        public ShowInWhere ShowInWhere { get; set; }

        /// <summary>
        /// 顺序号（未指定时为空）
        /// </summary>
        public int? OrderNo { get; set; }

        /// <summary>
        /// 是否只读
        /// </summary>
        public bool IsReadonly { get; set; }

        /// <summary>
        /// 下拉选择的数据源：参数为当前实体、分页信息、关键字，返回可选数据
        /// </summary>
        public Func<object, PagingInfo, string, object> DataSource { get; set; }

        /// <summary>
        /// 是否在某处显示
        /// </summary>
        public bool IsShowIn(ShowInWhere where) => (this.ShowInWhere & where) != 0;

        /// <summary>
        /// 在所有地方显示
        /// </summary>
        public EntityPropertyViewMeta Show() => this.Show(ShowInWhere.All);

        /// <summary>
        /// 只在指定的地方显示
        /// </summary>
        public EntityPropertyViewMeta Show(ShowInWhere where)
        {
            // The whole flag set is replaced, not extended, so Show(List) after the default All
            // leaves only List.
            this.ShowInWhere = where;
            return this;
        }

        /// <summary>
        /// 不显示
        /// </summary>
        public EntityPropertyViewMeta Hide() => this.Show(ShowInWhere.Hide);

        /// <summary>
        /// 设置标签
        /// </summary>
        public EntityPropertyViewMeta HasLabel(string label)
        {
            this.Label = label;
            return this;
        }

        /// <summary>
        /// 设置只读
        /// </summary>
        public EntityPropertyViewMeta Readonly(bool value = true)
        {
            this.IsReadonly = value;
            return this;
        }

        /// <summary>
        /// 设置下拉选择的数据源
        /// </summary>
        public EntityPropertyViewMeta UseDataSource(Func<object, PagingInfo, string, object> dataSource)
        {
            this.DataSource = dataSource;
            return this;
        }

        public override string ToString() => this.Name;
    }

    internal static class ViewMetaHelper
    {
        public static string GetMemberName(LambdaExpression expression)
        {
            // Unary wrappers such as Convert are peeled off, so p => (object)p.Age still yields
            // Age. For p => p.Customer.Name the result is Name, the last member only. Anything
            // other than a member access, such as a method call, throws.
            var body = expression.Body;
            while (body is UnaryExpression unary) body = unary.Operand;
            if (body is MemberExpression member) return member.Member.Name;
            throw new ArgumentException("表达式必须是属性访问，例如 p => p.Name", nameof(expression));
        }

        /// <summary>
        /// 类型或成员上 [Label] 的文字，没有时为 [DisplayName] 的
        /// </summary>
        public static string GetLabel(MemberInfo member)
        {
            // A null member gives null; GetPropertyLabel relies on this when a level has no
            // XxxProperty field.
            if (member == null) return null;
            return member.GetCustomAttribute<CYVIVO.ObjectModel.LabelAttribute>(true)?.Label
                ?? member.GetCustomAttribute<System.ComponentModel.DisplayNameAttribute>(true)?.DisplayName;
        }

        /// <summary>
        /// 属性的标签：托管属性字段 XxxProperty 上的 [Label]，否则 CLR 属性上的
        /// </summary>
        public static string GetPropertyLabel(Type entityType, string name)
        {
            // The walk goes from the entity type up through its base types, looking only at fields
            // declared on each level, so a derived type's labelled field wins over the base one.
            // For the name Code it checks CodeProperty on each level. If none carries a label, the
            // CLR property's [Label] or [DisplayName] is used.
            for (var t = entityType; t != null; t = t.BaseType)
            {
                var field = t.GetField(name + "Property", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly);
                var label = GetLabel(field);
                if (label != null) return label;
            }
            return GetLabel(CYVIVO.Domain.EntityReflection.FindProperty(entityType, name));
        }
    }
}
