/*
 * Holds desktop-client metadata for one property of an entity view, plus a typed fluent wrapper
 * used to set it. WPFEntityPropertyViewMeta stores editor, grid column, detail layout and
 * per-context settings. For each entity it can decide whether the property is readonly or visible
 * in two ways: from a boolean managed property read on the entity, or from a delegate.
 * WPFEntityPropertyViewMeta<T> wraps one instance, forwards each setter to it and returns itself,
 * so a property is configured in one chain. Its delegate overloads adapt Func<T, bool> to
 * Func<object, bool>, and objects that are not T get false.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MetaModel.View
{
    /// <summary>
    /// 桌面客户端视图中一个属性的元数据：编辑器（名称与设置）、列表列宽、明细中的跨行跨列、可见与只读的条件
    /// </summary>
    public class WPFEntityPropertyViewMeta : EntityPropertyViewMeta
    {
        /// <summary>
        /// Free-form settings keyed by name; values are stored as object and read back by type, so
        /// a stored value of another type yields the default.
        /// </summary>
        private readonly Dictionary<string, object> _extended = new Dictionary<string, object>();

        /// <summary>
        /// The owning entity view creates these through its property factory, passing the view,
        /// name, managed property, type and label.
        /// </summary>
        protected internal WPFEntityPropertyViewMeta(EntityViewMeta owner, string name, IManagedProperty property, Type propertyType, string label)
            : base(owner, name, property, propertyType, label)
        {
        }

        /// <summary>不属于代码中的视图配置的属性（保存的界面定制加入视图的）</summary>
        public WPFEntityPropertyViewMeta() : this(null, null, null, null, null)
        {
        }

        /// <summary>是否在某处显示</summary>
        public bool IsVisible => this.ShowInWhere != ShowInWhere.Hide;

        /// <summary>是否引用属性（引用 Id 或引用实体）</summary>
        public bool IsReference => this.ManagedProperty is IRefIdProperty || this.ManagedProperty is IRefEntityProperty;

        /// <summary>编辑器的名称（客户端的 PropertyEditorFactory 按它创建编辑器；为空时按属性类型选默认编辑器）</summary>
        public string EditorName { get; set; }

        /// <summary>编辑器的设置</summary>
        public EditorConfig Config { get; set; }

        /// <summary>列表中的列宽</summary>
        public double? GridWidth { get; set; }

        /// <summary>明细视图中跨的列数</summary>
        public int? DetailColumnsSpan { get; set; }

        /// <summary>明细视图中跨的行数</summary>
        public int? DetailRowSpan { get; set; }

        /// <summary>明细视图中的高度</summary>
        public double? DetailHeight { get; set; }

        /// <summary>明细视图中是否不显示标签</summary>
        public bool HideLabelInDetail { get; set; }

        /// <summary>明细视图中是否可以获得焦点</summary>
        public bool Focusable { get; set; } = true;

        /// <summary>列表中是否固定（冻结）这一列</summary>
        public bool IsFixed { get; set; }

        /// <summary>绑定的路径（为空时为属性名）</summary>
        public string XPath { get; set; }

        /// <summary>所在的明细分组</summary>
        public WPFDetailPropertyGroup DetailGroup { get; set; }

        /// <summary>实体上表示此属性是否可见的属性（为真时可见）</summary>
        public IManagedProperty VisibilityProperty { get; set; }

        /// <summary>按实体判断此属性是否可见</summary>
        public Func<object, bool> VisibilityIndicator { get; set; }

        /// <summary>实体上表示此属性是否只读的属性（为真时只读）</summary>
        public IManagedProperty ReadonlyProperty { get; set; }

        /// <summary>按实体判断此属性是否只读</summary>
        public Func<object, bool> ReadonlyIndicator { get; set; }

        /// <summary>列表中的设置（提示等）</summary>
        public WPFPropertySetting ListSetting { get; } = new WPFPropertySetting();

        /// <summary>表单（明细视图）中的设置（提示、跨行等）</summary>
        public WPFPropertySetting FormSetting { get; } = new WPFPropertySetting();

        /// <summary>扩展的设置值，没有时为默认值</summary>
        public T GetPropertyOrDefault<T>(string name, T defaultValue = default)
            => _extended.TryGetValue(name, out var value) && value is T typed ? typed : defaultValue;

        /// <summary>设置扩展的设置值</summary>
        public void SetExtendedProperty(string name, object value) => _extended[name] = value;

        /// <summary>在实体上此属性是否只读（视图的只读、只读属性与只读条件）</summary>
        public bool IsReadonlyFor(object entity)
        {
            // Checked in order: the view's own readonly flag, then a true value of
            // ReadonlyProperty on an Entity, then the delegate. Any one of them being true makes
            // the property readonly.
            if (this.IsReadonly) return true;
            // The managed property is read only when the entity is an Entity and the value is a
            // bool; null, a non-bool or false falls through to the delegate.
            if (entity is Entity e && this.ReadonlyProperty != null && e.GetProperty(this.ReadonlyProperty) is bool b && b) return true;
            // With no delegate the result is false, so a property with no readonly settings stays
            // editable.
            return this.ReadonlyIndicator != null && this.ReadonlyIndicator(entity);
        }

        /// <summary>在实体上此属性是否可见（可见属性与可见条件）</summary>
        public bool IsVisibleFor(object entity)
        {
            // The opposite default from readonly: only an explicit false on VisibilityProperty
            // hides the property, and a null or non-bool value falls through.
            if (entity is Entity e && this.VisibilityProperty != null && e.GetProperty(this.VisibilityProperty) is bool b && !b) return false;
            // No delegate means visible. When both are set, the property must pass both checks;
            // e.g. VisibilityProperty true and a delegate returning false gives hidden.
            return this.VisibilityIndicator == null || this.VisibilityIndicator(entity);
        }
    }

    /// <summary>
    /// 属性在列表或表单中的设置
    /// </summary>
    public partial class WPFPropertySetting
    {
        /// <summary>提示信息</summary>
        public string HelpInfo { get; set; }

        /// <summary>跨的行数</summary>
        public int? RowSpan { get; set; }

        /// <summary>跨的列数</summary>
        public int? ColumnSpan { get; set; }

        /// <summary>宽度</summary>
        public double? Width { get; set; }
    }

    /// <summary>
    /// 实体 <typeparamref name="T"/> 的视图中一个属性的元数据，视图配置连写设置：
    /// View.Property(p =&gt; p.Code).Readonly().HasLabel("编码").ShowInList(120)
    /// </summary>
    public class WPFEntityPropertyViewMeta<T>
    {
        /// <summary>
        /// Wraps an existing metadata object instead of creating one, so several wrappers over the
        /// same property all edit the same instance.
        /// </summary>
        public WPFEntityPropertyViewMeta(WPFEntityPropertyViewMeta viewMeta)
        {
            // A null argument throws here rather than on the first setter.
            this.ViewMeta = viewMeta ?? throw new ArgumentNullException(nameof(viewMeta));
        }

        /// <summary>属性的元数据</summary>
        public WPFEntityPropertyViewMeta ViewMeta { get; }

        /// <summary>在所有地方显示</summary>
        public WPFEntityPropertyViewMeta<T> Show() => this.Show(ShowInWhere.All);

        /// <summary>只在指定的地方显示</summary>
        public WPFEntityPropertyViewMeta<T> Show(ShowInWhere where)
        {
            // Replaces the place flags outright, whereas ShowInList and ShowInDetail OR a flag
            // into the current ones.
            this.ViewMeta.Show(where);
            return this;
        }

        /// <summary>不显示</summary>
        public WPFEntityPropertyViewMeta<T> Hide() => this.Show(ShowInWhere.Hide);

        /// <summary>标签</summary>
        public WPFEntityPropertyViewMeta<T> HasLabel(string label)
        {
            this.ViewMeta.HasLabel(label);
            return this;
        }

        /// <summary>只读</summary>
        public WPFEntityPropertyViewMeta<T> Readonly(bool value = true)
        {
            this.ViewMeta.Readonly(value);
            return this;
        }

        /// <summary>实体上的属性为真时只读</summary>
        public WPFEntityPropertyViewMeta<T> Readonly(IManagedProperty readonlyProperty)
        {
            // Read only by IsReadonlyFor, which needs the entity to be an Entity and the stored
            // value to be a bool.
            this.ViewMeta.ReadonlyProperty = readonlyProperty;
            return this;
        }

        /// <summary>按实体判断是否只读</summary>
        public WPFEntityPropertyViewMeta<T> Readonly(Func<T, bool> indicator)
        {
            // Objects that are not T count as not readonly, and passing a null indicator clears
            // any earlier delegate.
            this.ViewMeta.ReadonlyIndicator = indicator == null ? (Func<object, bool>)null : e => e is T t && indicator(t);
            return this;
        }

        /// <summary>实体上的属性为真时可见</summary>
        public WPFEntityPropertyViewMeta<T> Visibility(IManagedProperty visibilityProperty)
        {
            this.ViewMeta.VisibilityProperty = visibilityProperty;
            return this;
        }

        /// <summary>按实体判断是否可见</summary>
        public WPFEntityPropertyViewMeta<T> Visibility(Func<T, bool> indicator)
        {
            // Same adaptation as for readonly, but here an object that is not T makes the property
            // hidden, since IsVisibleFor needs the delegate to return true.
            this.ViewMeta.VisibilityIndicator = indicator == null ? (Func<object, bool>)null : e => e is T t && indicator(t);
            return this;
        }

        /// <summary>在列表中显示，可指定列宽</summary>
        public WPFEntityPropertyViewMeta<T> ShowInList(double? width = null)
        {
            // ORs in the list flag and keeps any detail flag already set, so
            // ShowInList().ShowInDetail() shows the property in both places.
            this.ViewMeta.Show(this.ViewMeta.ShowInWhere | ShowInWhere.List);
            // A null width leaves any earlier width unchanged.
            if (width.HasValue) this.ViewMeta.GridWidth = width;
            return this;
        }

        /// <summary>在明细视图中显示，可指定跨的列数（colSpan，或称 columnSpan）、行数（rowSpan，或称 row）、高度与是否可以获得焦点</summary>
        public WPFEntityPropertyViewMeta<T> ShowInDetail(int? colSpan = null, int? rowSpan = null, double? height = null, bool focusable = true, int? columnSpan = null, int? row = null)
        {
            // Adds the detail flag the same way ShowInList adds the list flag.
            this.ViewMeta.Show(this.ViewMeta.ShowInWhere | ShowInWhere.Detail);
            // The alternate names apply only when the primary ones are null; e.g. columnSpan: 2
            // alone sets a span of 2, while colSpan: 3 with columnSpan: 2 sets 3.
            colSpan = colSpan ?? columnSpan;
            rowSpan = rowSpan ?? row;
            if (colSpan.HasValue) this.ViewMeta.DetailColumnsSpan = colSpan;
            if (rowSpan.HasValue) this.ViewMeta.DetailRowSpan = rowSpan;
            if (height.HasValue) this.ViewMeta.DetailHeight = height;
            // Unlike spans and height, focusability is always written, so calling ShowInDetail
            // again without the argument resets it to true.
            this.ViewMeta.Focusable = focusable;
            return this;
        }

        /// <summary>使用指定名称的编辑器</summary>
        public WPFEntityPropertyViewMeta<T> UseEditor(string editorName)
        {
            // Leaves any existing Config in place; use the two-argument overload to set both.
            this.ViewMeta.EditorName = editorName;
            return this;
        }

        /// <summary>使用指定名称的编辑器与设置</summary>
        public WPFEntityPropertyViewMeta<T> UseEditor(string editorName, EditorConfig config)
        {
            this.ViewMeta.EditorName = editorName;
            this.ViewMeta.Config = config;
            return this;
        }

        /// <summary>下拉选择的数据源：参数为当前实体、分页信息、关键字</summary>
        public WPFEntityPropertyViewMeta<T> UseDataSource(Func<Entity, PagingInfo, string, object> dataSource)
        {
            // The entity argument is converted with as, so a non-Entity object reaches the
            // caller's delegate as null rather than throwing; a null data source is passed on as
            // null.
            this.ViewMeta.UseDataSource(dataSource == null ? (Func<object, PagingInfo, string, object>)null : (e, p, k) => dataSource(e as Entity, p, k));
            return this;
        }

        /// <summary>顺序号</summary>
        public WPFEntityPropertyViewMeta<T> HasOrderNo(int orderNo)
        {
            this.ViewMeta.OrderNo = orderNo;
            return this;
        }

        /// <summary>列表中固定这一列</summary>
        public WPFEntityPropertyViewMeta<T> FixColumn(bool value = true)
        {
            this.ViewMeta.IsFixed = value;
            return this;
        }

        /// <summary>列表中的设置</summary>
        public WPFEntityPropertyViewMeta<T> UseListSetting(Action<WPFPropertySetting> action)
        {
            // Runs the action on the live ListSetting object, so its changes apply directly; a
            // null action does nothing.
            action?.Invoke(this.ViewMeta.ListSetting);
            return this;
        }

        /// <summary>表单中的设置</summary>
        public WPFEntityPropertyViewMeta<T> UseFormSetting(Action<WPFPropertySetting> action)
        {
            // Same as the list setting, but applied to FormSetting.
            action?.Invoke(this.ViewMeta.FormSetting);
            return this;
        }
    }
}
