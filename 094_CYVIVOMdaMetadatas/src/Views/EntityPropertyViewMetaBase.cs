/*
 * Abstract entity base for one property's entry in an entity view, covering name, label,
 * visibility, order, a reference flag, editor name, grid width, detail-layout spans and height,
 * label hiding, a bound XPath, a property type string and a config string. Every setting is a
 * static managed property registered against this base type, and each instance property forwards
 * to GetProperty or SetProperty. EntityPropertyViewMetadata and EntityPropertyViewMetadataVer
 * therefore share the same property objects. That sharing is why both subclass configs can set
 * column lengths through PropertyTypeProperty and ConfigProperty reached via the subclass names.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Mda.Metadatas.Views
{
    /// <summary>
    /// 实体属性视图元数据
    /// </summary>
    [Serializable]
    [RootEntity]
    [CYVIVO.ObjectModel.Label("实体属性视图")]
    [CYVIVO.ObjectModel.DisplayMember("Name")]
    public abstract class EntityPropertyViewMetaBase : DataEntity
    {
       
        /// <summary>
        /// 属性名
        /// </summary>
        [Label("属性名")]
        public static readonly Property<string> NameProperty = P<EntityPropertyViewMetaBase>.Register(e => e.Name);

        /// <summary>
        /// 显示的标题
        /// </summary>
        [Label("显示的标题")]
        public static readonly Property<string> LabelProperty = P<EntityPropertyViewMetaBase>.Register(e => e.Label);

        /// <summary>
        /// 是否可见
        /// </summary>
        [Label("是否可见")]
        public static readonly Property<bool> IsVisibleProperty = P<EntityPropertyViewMetaBase>.Register(e => e.IsVisible);

        /// <summary>
        /// 排序
        /// </summary>
        [Label("排序")]
        public static readonly Property<double> OrderNoProperty = P<EntityPropertyViewMetaBase>.Register(e => e.OrderNo);

        /// <summary>
        /// 是否为“引用属性”
        /// </summary>
        [Label("是否为“引用属性”")]
        public static readonly Property<bool> IsReferenceProperty = P<EntityPropertyViewMetaBase>.Register(e => e.IsReference);

        /// <summary>
        /// 编辑器名称
        /// </summary>
        [Label("编辑器名称")]
        public static readonly Property<string> EditorNameProperty = P<EntityPropertyViewMetaBase>.Register(e => e.EditorName);

        /// <summary>
        /// 宽度
        /// </summary>
        [Label("宽度")]
        public static readonly Property<double?> GridWidthProperty = P<EntityPropertyViewMetaBase>.Register(e => e.GridWidth);

        /// <summary>
        /// 列数
        /// </summary>
        [Label("列数")]
        public static readonly Property<int?> DetailColumnsSpanProperty = P<EntityPropertyViewMetaBase>.Register(e => e.DetailColumnsSpan);

        /// <summary>
        /// 行数
        /// </summary>
        [Label("行数")]
        public static readonly Property<int?> DetailRowSpanProperty = P<EntityPropertyViewMetaBase>.Register(e => e.DetailRowSpan);

        /// <summary>
        /// 总高度
        /// </summary>
        [Label("总高度")]
        public static readonly Property<double?> DetailHeightProperty = P<EntityPropertyViewMetaBase>.Register(e => e.DetailHeight);

        /// <summary>
        /// 隐藏标签
        /// </summary>
        [Label("隐藏标签")]
        public static readonly Property<bool> HideLabelInDetailProperty = P<EntityPropertyViewMetaBase>.Register(e => e.HideLabelInDetail);

        /// <summary>
        /// 绑定显示的属性名
        /// </summary>
        [Label("绑定显示的属性名")]
        public static readonly Property<string> XPathProperty = P<EntityPropertyViewMetaBase>.Register(e => e.XPath);

        /// <summary>
        /// 属性类型
        /// </summary>
        [Label("属性类型")]
        public static readonly Property<string> PropertyTypeProperty = P<EntityPropertyViewMetaBase>.Register(e => e.PropertyType);
        /// <summary>
        /// 属性配置
        /// </summary>
        [Label("属性配置")]
        public static readonly Property<string> ConfigProperty = P<EntityPropertyViewMetaBase>.Register(e => e.Config);

        /// <summary>
        /// 创建属性视图元数据
        /// </summary>
        protected EntityPropertyViewMetaBase()
        {
        }
        /// <summary>
        /// 属性名
        /// </summary>
        public string Name
        {
            // Without a backing field, the value exists only under NameProperty; the DisplayMember
            // attribute on the class also names this property.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 显示的标题
        /// </summary>
        public virtual string Label
        {
            // Label is virtual, so an override in a subclass changes what this property returns.
            // Code that reads LabelProperty through GetProperty still gets the stored value and
            // skips the override.
            get { return GetProperty(LabelProperty); }
            set { SetProperty(LabelProperty, value); }
        }

        /// <summary>
        /// 是否可见
        /// </summary>
        public virtual bool IsVisible
        {
            // IsVisible is virtual for the same reason as Label: an override affects only callers
            // of this property, not direct reads of IsVisibleProperty.
            get { return GetProperty(IsVisibleProperty); }
            set { SetProperty(IsVisibleProperty, value); }
        }
        /// <summary>
        /// 排序
        /// </summary>
        public double OrderNo
        {
            // A double order lets an entry sit between two others, such as 2.5 between 2 and 3,
            // without renumbering.
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

        /// <summary>
        /// 是否为“引用属性”
        /// </summary>
        public bool IsReference
        {
            // IsReference is a stored flag set by callers; nothing here derives it from
            // PropertyType or XPath.
            get { return GetProperty(IsReferenceProperty); }
            set { SetProperty(IsReferenceProperty, value); }
        }

        /// <summary>
        /// 编辑器名称
        /// </summary>
        public string EditorName
        {
            get { return GetProperty(EditorNameProperty); }
            set { SetProperty(EditorNameProperty, value); }
        }

        /// <summary>
        /// 宽度
        /// </summary>
        public double? GridWidth
        {
            // A null GridWidth means no width was given, which differs from an explicit 0.
            get { return GetProperty(GridWidthProperty); }
            set { SetProperty(GridWidthProperty, value); }
        }

        /// <summary>
        /// 列数
        /// </summary>
        public int? DetailColumnsSpan
        {
            // DetailColumnsSpan, DetailRowSpan and DetailHeight are all nullable, so each can stay
            // unset independently. This class makes no range or sign check, so 0 or negative
            // values are stored as given.
            get { return GetProperty(DetailColumnsSpanProperty); }
            set { SetProperty(DetailColumnsSpanProperty, value); }
        }

        /// <summary>
        /// 行数
        /// </summary>
        public int? DetailRowSpan
        {
            get { return GetProperty(DetailRowSpanProperty); }
            set { SetProperty(DetailRowSpanProperty, value); }
        }

        /// <summary>
        /// 总高度
        /// </summary>
        public double? DetailHeight
        {
            get { return GetProperty(DetailHeightProperty); }
            set { SetProperty(DetailHeightProperty, value); }
        }

        /// <summary>
        /// 隐藏标签
        /// </summary>
        public bool HideLabelInDetail
        {
            get { return GetProperty(HideLabelInDetailProperty); }
            set { SetProperty(HideLabelInDetailProperty, value); }
        }

        /// <summary>
        /// 绑定显示的属性名
        /// </summary>
        public string XPath
        {
            // XPath is a plain string, and this class does not parse or validate the path.
            get { return GetProperty(XPathProperty); }
            set { SetProperty(XPathProperty, value); }
        }

        /// <summary>
        /// 属性类型
        /// </summary>
        public string PropertyType
        {
            // PropertyType is kept as a string, not a Type, and both subclass configs give its
            // table column a length of 2000.
            get { return GetProperty(PropertyTypeProperty); }
            set { SetProperty(PropertyTypeProperty, value); }
        }
        /// <summary>
        /// 属性配置
        /// </summary>
        public string Config
        {
            // Config is an opaque string here, and both subclass configs also give its column a
            // length of 2000.
            get { return GetProperty(ConfigProperty); }
            set { SetProperty(ConfigProperty, value); }
        }
    }
}
