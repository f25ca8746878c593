/*
 * Defines a stored metadata tree that describes controllers: a root ControllerMetadata record owns
 * two child lists, MethodMetadata and SubControllerMetadata, and each child points back to its
 * owner through a nullable double id registered as a Parent reference. Every field follows one
 * pattern: a static registered property acts as the key, and the instance accessor reads and
 * writes through GetProperty/SetProperty or the reference helpers using that key. The three
 * internal config classes map each entity to its own table with MapAllProperties, then give
 * selected string columns an explicit length of 500.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Mda.Metadatas.Controllers
{
    /// <summary>
    /// 控制器元数据
    /// </summary>
    [DisplayMember("Name")]
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("控制器元数据")]
    public class ControllerMetadata : DataEntity
    {
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<ControllerMetadata>.Register(e => e.Name);
        /// <summary>
        /// DisplayMember("Name") on the class names this property by string, so renaming Name
        /// without updating the attribute breaks that link.
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 类型
        /// </summary>
        [Label("类型")]
        public static readonly Property<string> TypeProperty = P<ControllerMetadata>.Register(e => e.Type);
        /// <summary>
        /// ControllerMetadataController.GetControllerMetadatas finds records by exact equality on
        /// Type, so this string acts as the lookup key. Nothing here enforces that it is unique.
        /// </summary>
        public string Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 程序集
        /// </summary>
        [Label("程序集")]
        public static readonly Property<string> AssemblyProperty = P<ControllerMetadata>.Register(e => e.Assembly);
        /// <summary>
        /// Stored as plain text next to Type; no check ties it to an assembly that is actually
        /// loaded.
        /// </summary>
        public string Assembly
        {
            get { return GetProperty(AssemblyProperty); }
            set { SetProperty(AssemblyProperty, value); }
        }

        /// <summary>
        /// 方法元数据 子属性
        /// </summary>
        public static readonly ListProperty<EntityList<MethodMetadata>> MethodMetadataListProperty = P<ControllerMetadata>.RegisterList(e => e.MethodMetadataList);
        /// <summary>
        /// There is no setter, so callers add or remove methods on the list returned by GetLazyList
        /// rather than replacing the list.
        /// </summary>
        public EntityList<MethodMetadata> MethodMetadataList
        {
            get { return GetLazyList(MethodMetadataListProperty); }
        }

        /// <summary>
        /// 子控制器元数据 子属性
        /// </summary>
        public static readonly ListProperty<EntityList<SubControllerMetadata>> SubControllerMetadataListProperty = P<ControllerMetadata>.RegisterList(e => e.SubControllerMetadataList);
        /// <summary>
        /// Same pattern as MethodMetadataList: the list is reached only through GetLazyList, and
        /// there is no setter.
        /// </summary>
        public EntityList<SubControllerMetadata> SubControllerMetadataList
        {
            get { return GetLazyList(SubControllerMetadataListProperty); }
        }
    }

    /// <summary>
    /// 控制器方法元数据
    /// </summary>
    [DisplayMember("Name")]
    [Serializable]
    [ChildEntity]
    [Label("方法元数据")]
    public class MethodMetadata : DataEntity
    {
        /// <summary>
        /// 名称（方法注释）
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<MethodMetadata>.Register(e => e.Name);
        /// <summary>
        /// Separate from Method, which is stored in its own column, so two overloads can share
        /// Method while Name differs.
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 方法
        /// </summary>
        [Label("方法")]
        public static readonly Property<string> MethodProperty = P<MethodMetadata>.Register(e => e.Method);
        public string Method
        {
            get { return GetProperty(MethodProperty); }
            set { SetProperty(MethodProperty, value); }
        }

        /// <summary>
        /// 返回类型
        /// </summary>
        [Label("返回类型")]
        public static readonly Property<string> ReturnTypeProperty = P<MethodMetadata>.Register(e => e.ReturnType);
        public string ReturnType
        {
            get { return GetProperty(ReturnTypeProperty); }
            set { SetProperty(ReturnTypeProperty, value); }
        }

        /// <summary>
        /// 修饰符
        /// </summary>
        [Label("修饰符")]
        public static readonly Property<string> ModifierProperty = P<MethodMetadata>.Register(e => e.Modifier);
        public string Modifier
        {
            get { return GetProperty(ModifierProperty); }
            set { SetProperty(ModifierProperty, value); }
        }

        /// <summary>
        /// 声明类型
        /// </summary>
        [Label("声明类型")]
        public static readonly Property<string> DeclareTypeProperty = P<MethodMetadata>.Register(e => e.DeclareType);
        public string DeclareType
        {
            get { return GetProperty(DeclareTypeProperty); }
            set { SetProperty(DeclareTypeProperty, value); }
        }

        /// <summary>
        /// 控制器元数据标识
        /// </summary>
        public static readonly IRefIdProperty ControllerMetadataIdProperty = P<MethodMetadata>.RegisterRefId<double>(e => e.ControllerMetadataId, ReferenceType.Parent);
        /// <summary>
        /// Nullable because a method record can exist before it is attached to a controller. The
        /// cast is needed because GetRefNullableId does not return a typed double?.
        /// </summary>
        public double? ControllerMetadataId
        {
            get { return (double?)GetRefNullableId(ControllerMetadataIdProperty); }
            set { SetRefNullableId(ControllerMetadataIdProperty, value); }
        }
        /// <summary>
        /// Registered against ControllerMetadataIdProperty, so the entity reference and the numeric
        /// id describe the same parent link.
        /// </summary>
        public static readonly RefEntityProperty<ControllerMetadata> ControllerMetadataProperty = P<MethodMetadata>.RegisterRef(e => e.ControllerMetadata, ControllerMetadataIdProperty);
        public ControllerMetadata ControllerMetadata
        {
            get { return GetRefEntity(ControllerMetadataProperty); }
            set { SetRefEntity(ControllerMetadataProperty, value); }
        }
    }

    /// <summary>
    /// 子控制器元数据（继承另一个控制器的控制器）
    /// </summary>
    [DisplayMember("Name")]
    [Serializable]
    [ChildEntity]
    [Label("子控制器元数据")]
    public class SubControllerMetadata : DataEntity
    {
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<SubControllerMetadata>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 类型
        /// </summary>
        [Label("类型")]
        public static readonly Property<string> TypeProperty = P<SubControllerMetadata>.Register(e => e.Type);
        public string Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 程序集
        /// </summary>
        [Label("程序集")]
        public static readonly Property<string> AssemblyProperty = P<SubControllerMetadata>.Register(e => e.Assembly);
        public string Assembly
        {
            get { return GetProperty(AssemblyProperty); }
            set { SetProperty(AssemblyProperty, value); }
        }

        /// <summary>
        /// 基控制器的元数据标识
        /// </summary>
        public static readonly IRefIdProperty ControllerMetadataIdProperty = P<SubControllerMetadata>.RegisterRefId<double>(e => e.ControllerMetadataId, ReferenceType.Parent);
        /// <summary>
        /// Points to the ControllerMetadata that owns this record as a child, while Type and
        /// Assembly on this record describe the sub-controller itself.
        /// </summary>
        public double? ControllerMetadataId
        {
            get { return (double?)GetRefNullableId(ControllerMetadataIdProperty); }
            set { SetRefNullableId(ControllerMetadataIdProperty, value); }
        }
        /// <summary>
        /// Same pairing as in MethodMetadata: the entity reference is registered on top of the
        /// parent id property.
        /// </summary>
        public static readonly RefEntityProperty<ControllerMetadata> ControllerMetadataProperty = P<SubControllerMetadata>.RegisterRef(e => e.ControllerMetadata, ControllerMetadataIdProperty);
        public ControllerMetadata ControllerMetadata
        {
            get { return GetRefEntity(ControllerMetadataProperty); }
            set { SetRefEntity(ControllerMetadataProperty, value); }
        }
    }

    /// <summary>
    /// Only ConfigMeta is overridden, so all other mapping behaviour comes from EntityConfig.
    /// </summary>
    internal class ControllerMetadataConfig : EntityConfig<ControllerMetadata>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties runs first, so the later Property(...) calls adjust columns that
            // already exist in the mapping instead of adding new ones.
            Meta.MapTable("MDA_CONTROLLER_META").MapAllProperties();
            // Type holds a type name, which can grow long, so it gets an explicit length of 500 in
            // the same way as Assembly and Name.
            Meta.Property(ControllerMetadata.TypeProperty).ColumnMeta.HasLength(500);
            Meta.Property(ControllerMetadata.AssemblyProperty).ColumnMeta.HasLength(500);
            Meta.Property(ControllerMetadata.NameProperty).ColumnMeta.HasLength(500);
            Meta.DisableInvOrg();
        }
    }

    internal class MethodMetadataConfig : EntityConfig<MethodMetadata>
    {
        protected override void ConfigMeta()
        {
            // Of the five string properties, only Name and DeclareType get an explicit length
            // here; Method, ReturnType and Modifier keep whatever MapAllProperties gave them.
            Meta.MapTable("MDA_CONTROLLER_METHOD_META").MapAllProperties();
            Meta.Property(MethodMetadata.NameProperty).ColumnMeta.HasLength(500);
            Meta.Property(MethodMetadata.DeclareTypeProperty).ColumnMeta.HasLength(500);
            Meta.DisableInvOrg();
        }
    }

    internal class SubControllerMetadataConfig : EntityConfig<SubControllerMetadata>
    {
        protected override void ConfigMeta()
        {
            // Uses the same three column lengths as the root table, so a Type value stored on a
            // root record also fits in a sub-controller record.
            Meta.MapTable("MDA_SUB_CONTROLLER_META").MapAllProperties();
            Meta.Property(SubControllerMetadata.TypeProperty).ColumnMeta.HasLength(500);
            Meta.Property(SubControllerMetadata.AssemblyProperty).ColumnMeta.HasLength(500);
            Meta.Property(SubControllerMetadata.NameProperty).ColumnMeta.HasLength(500);
            Meta.DisableInvOrg();
        }
    }
}
