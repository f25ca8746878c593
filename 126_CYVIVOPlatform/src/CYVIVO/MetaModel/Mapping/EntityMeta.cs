/*
 * Holds the persistence mapping for one entity type and builds it through chained calls. The
 * constructor creates an EntityPropertyMeta for every managed property the repository reports.
 * MapTable or MapView then sets a TableMeta, and MapColumn or MapAllProperties attach a ColumnMeta
 * to each property that should become a column. A property owns at most one real ColumnMeta:
 * IsMapped just tests for it, and DontMapColumn drops it and records an opt-out that
 * MapAllProperties honours. ColumnMeta and EntityPropertyMeta both reach back to the owning
 * EntityMeta through Property, so a configuration chain can move on to a sibling property. Boolean
 * switches such as IsInvOrgEnabled live in a name/value bag rather than in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MetaModel
{
    /// <summary>
    /// 实体的表映射元数据：表（或视图）名、属性与列的映射、伪删除、库存组织等持久化选项。
    /// 由实体的 EntityConfig&lt;T&gt;.ConfigMeta 配置。
    /// </summary>
    public partial class EntityMeta
    {
        /// <summary>
        /// Extended settings keyed by name. The Is*Enabled properties below read and write their
        /// "@"-prefixed keys here, so an Enable* extension method that writes a key and these
        /// properties see the same value.
        /// </summary>
        private readonly Dictionary<string, object> _bag = new Dictionary<string, object>();
        /// <summary>
        /// Starts in the order ManagedPropertyRepository reports the properties;
        /// Property(IManagedProperty) may append more later.
        /// </summary>
        private readonly List<EntityPropertyMeta> _properties = new List<EntityPropertyMeta>();

        /// <summary>
        /// Name starts as the bare CLR type name without namespace and can be overwritten. MapTable
        /// and MapView derive the table name from EntityType.Name, so changing Name does not rename
        /// the table.
        /// </summary>
        public EntityMeta(Type entityType)
        {
            this.EntityType = entityType;
            this.Name = entityType.Name;
            foreach (var mp in ManagedPropertyRepository.GetProperties(entityType))
            {
                _properties.Add(new EntityPropertyMeta(this, mp));
            }
        }

        /// <summary>
        /// 实体类型
        /// </summary>
        public Type EntityType { get; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 显示名
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// 显示属性名（实体类上的 [DisplayMember]）
        /// </summary>
        public string DisplayMember
        {
            // The attribute lookup includes inherited attributes. Only a non-null result is
            // cached, so when the type has no [DisplayMember] every read repeats the reflection
            // and returns null. Setting the property back to null brings the lookup back.
            get => _displayMember ?? (_displayMember = ((CYVIVO.ObjectModel.DisplayMemberAttribute)Attribute.GetCustomAttributes(this.EntityType, typeof(CYVIVO.ObjectModel.DisplayMemberAttribute), true).FirstOrDefault())?.DisplayMember);
            set => _displayMember = value;
        }
        private string _displayMember;

        /// <summary>
        /// 实体的托管属性
        /// </summary>
        public ManagedPropertyList ManagedProperties => new ManagedPropertyList(this.EntityType);

        /// <summary>
        /// 表映射；未映射时为 null
        /// </summary>
        public TableMeta TableMeta { get; private set; }

        /// <summary>
        /// 所有托管属性的元数据
        /// </summary>
        public IList<EntityPropertyMeta> EntityProperties => _properties;

        /// <summary>
        /// 是否启用伪删除（删除时只设置 IS_PHANTOM）
        /// </summary>
        public bool IsPhantomEnabled { get; set; }

        /// <summary>
        /// 删除时是否在内存中先删除子实体
        /// </summary>
        public bool DeletingChildrenInMemory { get; set; }

        /// <summary>
        /// 是否按库存组织隔离数据（INV_ORG_ID，由扩展方法 EnableInvOrg 设置）
        /// </summary>
        public bool IsInvOrgEnabled
        {
            // Reads false when the key was never set or holds a value that is not a bool.
            get => this.GetPropertyOrDefault("@IsInvOrgIdEnabled", false);
            set => this.SetExtendedProperty("@IsInvOrgIdEnabled", value);
        }

        /// <summary>
        /// 是否参与数据同步（由扩展方法 EnableDataSync 设置）
        /// </summary>
        public bool IsDataSyncEnabled
        {
            get => this.GetPropertyOrDefault("@IsDataSyncEnabled", false);
            set => this.SetExtendedProperty("@IsDataSyncEnabled", value);
        }

        /// <summary>
        /// 是否树型实体
        /// </summary>
        public bool IsTreeEntity { get; set; }

        /// <summary>
        /// 是否支持排序（由扩展方法 EnableSort 设置）
        /// </summary>
        public bool IsSortEnabled
        {
            get => this.GetPropertyOrDefault("@IsSortEnabled", false);
            set => this.SetExtendedProperty("@IsSortEnabled", value);
        }

        /// <summary>
        /// 组合索引
        /// </summary>
        public IList<IManagedProperty[]> IndexGroups { get; } = new List<IManagedProperty[]>();

        /// <summary>
        /// 按托管属性找属性元数据
        /// </summary>
        public EntityPropertyMeta Property(IManagedProperty property)
        {
            // Lookup is by reference first, then by name, so a different property object with the
            // same name still finds the existing entry. If neither matches, a new entry is created
            // and appended, which makes the property visible to MapAllProperties and
            // MappedProperties from then on.
            if (property == null) throw new ArgumentNullException(nameof(property));
            var meta = _properties.FirstOrDefault(p => p.ManagedProperty == property)
                ?? _properties.FirstOrDefault(p => p.Name == property.Name);
            if (meta == null)
            {
                meta = new EntityPropertyMeta(this, property);
                _properties.Add(meta);
            }
            return meta;
        }

        /// <summary>
        /// 把属性映射到列（同 Property(property).MapColumn()）
        /// </summary>
        public ColumnMeta MapColumn(IManagedProperty property) => this.Property(property).MapColumn();

        /// <summary>
        /// 把属性元数据映射到列
        /// </summary>
        public ColumnMeta MapColumn(EntityPropertyMeta property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            return property.MapColumn();
        }

        /// <summary>
        /// 按名称找属性元数据
        /// </summary>
        public EntityPropertyMeta Property(string name) => _properties.FirstOrDefault(p => p.Name == name);

        /// <summary>
        /// 按名称找属性元数据（同 Property(string)）
        /// </summary>
        public EntityPropertyMeta FindProperty(string name) => this.Property(name);

        /// <summary>
        /// 映射到数据表
        /// </summary>
        public EntityMeta MapTable(string tableName)
        {
            // A null name falls back to ToColumnName of the type name, e.g. ItemBatch gives
            // ITEM_BATCH. Each call replaces any earlier TableMeta, including one set by MapView.
            this.TableMeta = new TableMeta(tableName ?? ToColumnName(this.EntityType.Name));
            return this;
        }

        /// <summary>
        /// 映射到数据表，表名由类型名得出
        /// </summary>
        public EntityMeta MapTable() => this.MapTable(null);

        /// <summary>
        /// 映射到视图（SQL 语句）
        /// </summary>
        public EntityMeta MapView(string viewSql)
        {
            // The view still gets a table name derived from the type name; IsMappingView tells
            // consumers to use ViewSql instead of a table.
            this.TableMeta = new TableMeta(ToColumnName(this.EntityType.Name)) { IsMappingView = true, ViewSql = viewSql };
            return this;
        }

        /// <summary>
        /// 映射到视图（由查询生成 SQL）
        /// </summary>
        public EntityMeta MapView(Func<object> viewQuery)
        {
            // The factory is stored, not invoked, so the query is only built when a consumer calls
            // ViewQueryFactory.
            this.TableMeta = new TableMeta(ToColumnName(this.EntityType.Name)) { IsMappingView = true, ViewQueryFactory = viewQuery };
            return this;
        }

        /// <summary>
        /// 映射到视图（由查询生成 SQL）
        /// </summary>
        public EntityMeta MapView(object viewQuery)
        {
            // Dispatches on the runtime type. Text goes to the SQL overload. Any delegate is
            // wrapped so that DynamicInvoke runs it with no arguments each time the factory is
            // called; a delegate that needs parameters fails at that point, not here. Any other
            // object, including null, becomes a factory that returns that same object.
            if (viewQuery is string sql) return this.MapView(sql);
            if (viewQuery is Delegate d) return this.MapView(() => d.DynamicInvoke());
            return this.MapView(() => viewQuery);
        }

        /// <summary>
        /// 映射所有可映射的属性到列
        /// </summary>
        public EntityMeta MapAllProperties()
        {
            foreach (var p in _properties)
            {
                // A property is mapped only if all of these hold: it is a column kind, it was not
                // opted out with DontMapColumn, and it has no column yet, so already configured
                // columns keep their name, length and default. It must also not be a shared
                // extension property or in the convention's exception list. DontMapColumn must
                // therefore run before this call to take effect, while a later MapColumn maps an
                // opted-out property anyway.
                if (p.IsMappable && !p.IsExplicitlyUnmapped && !p.IsMapped && !IsCommonExtension(p.ManagedProperty)
                    && !CYVIVO.Domain.EntityConvention.ExceptMapColumnProperties.Contains(p.ManagedProperty))
                    p.MapColumn();
            }
            return this;
        }

        /// <summary>
        /// 为所有实体声明的扩展属性（如 IS_PHANTOM、INV_ORG_ID）：只由对应的 Enable* 扩展方法映射
        /// </summary>
        private static bool IsCommonExtension(IManagedProperty property)
            => property.IsExtension && (property.OwnerType.IsAbstract || !property.OwnerType.IsClass);

        /// <summary>
        /// 映射所有可映射的属性到列（参数为已映射表的元数据）
        /// </summary>
        public EntityMeta MapAllProperties(EntityMeta meta) => this.MapAllProperties();

        /// <summary>
        /// 映射除指定属性外的所有属性
        /// </summary>
        public EntityMeta MapAllPropertiesExcept(params IManagedProperty[] properties)
        {
            // The exclusions are marked before mapping so MapAllProperties skips them; this also
            // discards any column those properties already had. Each entry goes through Property,
            // so a null entry throws and an unknown one is registered first.
            foreach (var p in properties) this.Property(p).DontMapColumn();
            return this.MapAllProperties();
        }

        /// <summary>
        /// 指定属性不映射到列
        /// </summary>
        public EntityMeta DontMapColumn(IManagedProperty property)
        {
            // Goes through Property, so an unknown property is registered as an opted-out entry
            // rather than ignored.
            this.Property(property).DontMapColumn();
            return this;
        }

        /// <summary>
        /// 指定属性不映射到列
        /// </summary>
        public EntityMeta DontMapColumn(EntityPropertyMeta property)
        {
            // A null argument is ignored rather than rejected, unlike the IManagedProperty
            // overload.
            property?.DontMapColumn();
            return this;
        }







        /// <summary>
        /// 支持树型
        /// </summary>
        public EntityMeta SupportTree() { this.IsTreeEntity = true; return this; }


        /// <summary>
        /// 在多个属性上建立组合索引
        /// </summary>
        public EntityMeta IndexGroupOnProperties(params IManagedProperty[] properties)
        {
            // A null or empty list is ignored; otherwise the given array itself is stored as one
            // group.
            if (properties != null && properties.Length > 0) this.IndexGroups.Add(properties);
            return this;
        }

        /// <summary>
        /// 读取附加的设置
        /// </summary>
        public T GetPropertyOrDefault<T>(string name, T defaultValue)
        {
            // A missing key and a stored value of another type both yield defaultValue; e.g. a bag
            // value of the string "true" read as bool gives false.
            return _bag.TryGetValue(name, out var v) && v is T t ? t : defaultValue;
        }

        /// <summary>
        /// 读取附加的设置，没有时为类型的默认值
        /// </summary>
        public T GetPropertyOrDefault<T>(string name) => this.GetPropertyOrDefault(name, default(T));

        /// <summary>
        /// 写入附加的设置
        /// </summary>
        public void SetExtendedProperty(string name, object value) => _bag[name] = value;

        /// <summary>
        /// 已映射到列的属性
        /// </summary>
        public IEnumerable<EntityPropertyMeta> MappedProperties => _properties.Where(p => p.IsMapped);

        /// <summary>
        /// 属性名转为列名：ItemId → ITEM_ID
        /// </summary>
        public static string ToColumnName(string name)
        {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(name)) return name;
            var sb = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                var c = name[i];
                // An underscore goes before a capital (never the first character) when it follows
                // a lower-case letter or digit, or when it ends a run of capitals and starts a
                // word. ItemId gives ITEM_ID and Item2Id gives ITEM2_ID. HTMLCode gives HTML_CODE,
                // because only C, followed by lower-case o, breaks the run. Digits never get an
                // underscore before them, and an existing underscore is copied without adding
                // another.
                if (i > 0 && char.IsUpper(c))
                {
                    var prev = name[i - 1];
                    var nextLower = i + 1 < name.Length && char.IsLower(name[i + 1]);
                    if (char.IsLower(prev) || char.IsDigit(prev) || (char.IsUpper(prev) && nextLower))
                        sb.Append('_');
                }
                // Upper-casing uses the invariant culture, so the result does not depend on the
                // current culture.
                sb.Append(char.ToUpperInvariant(c));
            }
            return sb.ToString();
        }

        public override string ToString() => this.EntityType.FullName;
    }

    /// <summary>
    /// 表（或视图）的映射
    /// </summary>
    public class TableMeta
    {
        public TableMeta(string tableName)
        {
            this.TableName = tableName;
        }

        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 是否映射到视图
        /// </summary>
        public bool IsMappingView { get; set; }

        /// <summary>
        /// 是否映射到数据表（而非视图）
        /// </summary>
        public bool IsMappingTabel => !this.IsMappingView;

        /// <summary>
        /// 视图的 SQL
        /// </summary>
        public string ViewSql { get; set; }

        /// <summary>
        /// 生成视图查询的委托
        /// </summary>
        public Func<object> ViewQueryFactory { get; set; }
    }

    /// <summary>
    /// 实体属性的映射元数据
    /// </summary>
    public partial class EntityPropertyMeta
    {
        /// <summary>
        /// EntityMeta creates these in its constructor and in Property(IManagedProperty), passing
        /// itself as the owner.
        /// </summary>
        internal EntityPropertyMeta(EntityMeta owner, IManagedProperty property)
        {
            this.Owner = owner;
            this.ManagedProperty = property;
        }

        /// <summary>
        /// 所属实体元数据
        /// </summary>
        public EntityMeta Owner { get; }

        /// <summary>
        /// 托管属性
        /// </summary>
        public IManagedProperty ManagedProperty { get; }

        /// <summary>
        /// 属性名
        /// </summary>
        public string Name => this.ManagedProperty.Name;

        /// <summary>
        /// 子列表属性中实体的元数据（不是子列表属性时为空）
        /// </summary>
        public EntityMeta ChildType => this.ManagedProperty is CYVIVO.Domain.IListProperty list ? CommonModel.Entities.Find(list.ItemType) : null;

        /// <summary>
        /// 属性类型
        /// </summary>
        public Type PropertyType => this.ManagedProperty.PropertyType;

        /// <summary>
        /// 显示名（属性字段上的 [Label]，没有时为属性名）
        /// </summary>
        public string Label
        {
            get
            {
                // The resolved label is cached. Since the fallback is the property name, the
                // lookup runs once unless the label is set back to null.
                if (_label != null) return _label;
                var mp = this.ManagedProperty;
                var flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
                System.Reflection.FieldInfo fi = null;
                // Looks for the static field that registers the property, named Name+"Property" or
                // Name+"_Property" (CodeProperty or Code_Property for Code). The search covers the
                // declaring type, then the owner type, then the entity type, each time walking up
                // base classes; the first field found decides.
                foreach (var t in new[] { mp.DeclareType, mp.OwnerType, this.Owner.EntityType })
                {
                    for (var type = t; type != null && fi == null; type = type.BaseType)
                        fi = type.GetField(mp.Name + "Property", flags) ?? type.GetField(mp.Name + "_Property", flags);
                    if (fi != null) break;
                }
                // When no field exists or it carries no label, the property name is used.
                _label = (fi == null ? null : CYVIVO.ObjectModel.LabelAttribute.GetLabel(fi)) ?? mp.Name;
                return _label;
            }
            set => _label = value;
        }
        private string _label;

        /// <summary>
        /// 属性字段与 CLR 属性上的特性
        /// </summary>
        public IEnumerable<Attribute> Attributes
        {
            get
            {
                var mp = this.ManagedProperty;
                var flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
                var result = new List<Attribute>();
                // Unlike Label, only the declaring type's chain and only the Name+"Property" field
                // form are searched, stopping at the first class that has the field.
                for (var type = mp.DeclareType; type != null; type = type.BaseType)
                {
                    var fi = type.GetField(mp.Name + "Property", flags);
                    if (fi == null) continue;
                    result.AddRange(Attribute.GetCustomAttributes(fi, true));
                    break;
                }
                // Adds the attributes, inherited ones included, of the CLR instance property with
                // the same name on the entity type. Field attributes come first, and the list is
                // rebuilt on every read.
                var pi = this.Owner.EntityType.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .FirstOrDefault(p => p.Name == mp.Name);
                if (pi != null) result.AddRange(Attribute.GetCustomAttributes(pi, true));
                return result;
            }
        }

        /// <summary>
        /// 列映射；未映射为 null。引用实体、列表与视图属性没有列：给出一个不映射的列元数据，配置中对它的设置（长度、不映射）不起作用
        /// </summary>
        public ColumnMeta ColumnMeta
        {
            // A real column is returned when mapped. Otherwise reference, list and view properties
            // get a cached placeholder kept apart from _columnMeta, so chained settings on it do
            // not throw yet IsMapped stays false. Any other unmapped property gives null.
            get => _columnMeta ?? (this.ManagedProperty is CYVIVO.Domain.IRefEntityProperty || this.ManagedProperty is CYVIVO.Domain.IListProperty || this.ManagedProperty is CYVIVO.Domain.IViewProperty
                ? _unmappedColumn ??= new ColumnMeta(this, EntityMeta.ToColumnName(this.Name)) : null);
            private set => _columnMeta = value;
        }
        private ColumnMeta _columnMeta, _unmappedColumn;

        /// <summary>
        /// 已映射到列
        /// </summary>
        public bool IsMapped => _columnMeta != null;

        /// <summary>
        /// 显式设为不映射
        /// </summary>
        internal bool IsExplicitlyUnmapped { get; private set; }

        /// <summary>
        /// 可映射到列（普通值属性与引用 Id 属性；引用实体、列表、视图、只读属性除外）
        /// </summary>
        public bool IsMappable => CYVIVO.Domain.ORM.PropertyKinds.IsColumnProperty(this.ManagedProperty);

        /// <summary>
        /// 映射到列
        /// </summary>
        public ColumnMeta MapColumn()
        {
            // Repeated calls return the existing column with its settings intact. Only the first
            // mapping clears the opt-out and picks the column name, preferring [Column] over the
            // converted property name.
            if (_columnMeta == null)
            {
                IsExplicitlyUnmapped = false;
                this.ColumnMeta = new ColumnMeta(this, this.ExplicitColumnName() ?? EntityMeta.ToColumnName(this.Name));
            }
            return this.ColumnMeta;
        }

        /// <summary>
        /// CLR 属性或属性字段上 [Column] 指定的列名
        /// </summary>
        private string ExplicitColumnName()
        {
            var flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            // Only the CLR instance property on the entity type is inspected, and inherited
            // [Column] attributes count.
            var pi = this.Owner.EntityType.GetProperties(flags).FirstOrDefault(p => p.Name == this.Name);
            var attr = pi == null ? null : (CYVIVO.Domain.ColumnAttribute)Attribute.GetCustomAttribute(pi, typeof(CYVIVO.Domain.ColumnAttribute), true);
            // A blank or whitespace column name counts as absent, so the converted property name
            // is used.
            return string.IsNullOrWhiteSpace(attr?.ColumnName) ? null : attr.ColumnName;
        }

        /// <summary>
        /// 不映射到列
        /// </summary>
        public EntityPropertyMeta DontMapColumn()
        {
            // Drops the column with all its settings; a later MapColumn builds a fresh one with
            // defaults.
            this.ColumnMeta = null;
            this.IsExplicitlyUnmapped = true;
            return this;
        }

        /// <summary>
        /// 设置列长度
        /// </summary>
        public ColumnMeta HasLength(int length) => this.MapColumn().HasLength(length);

        /// <summary>
        /// 设置列长度（"MAX" 表示不限）
        /// </summary>
        public ColumnMeta HasLength(string length) => this.MapColumn().HasLength(length);

        public override string ToString() => this.Owner.EntityType.Name + "." + this.Name;
    }

    /// <summary>
    /// 列的映射元数据
    /// </summary>
    public partial class ColumnMeta
    {
        internal ColumnMeta(EntityPropertyMeta property, string columnName)
        {
            this.PropertyMeta = property;
            this.ColumnName = columnName;
        }

        /// <summary>
        /// 所属属性
        /// </summary>
        public EntityPropertyMeta PropertyMeta { get; }

        /// <summary>
        /// 同一实体的另一属性（链式配置：.Property(A).HasLength(n).Property(B)...）
        /// </summary>
        public EntityPropertyMeta Property(IManagedProperty property) => this.PropertyMeta.Owner.Property(property);

        /// <summary>
        /// 列名
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// 列长度（字符串），null 为默认，-1 为不限
        /// </summary>
        public int? DataTypeLength { get; set; }

        /// <summary>
        /// 是否必填（NOT NULL）
        /// </summary>
        public bool? IsRequired { get; set; }

        /// <summary>
        /// 默认值
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// 是否建立索引
        /// </summary>
        public bool HasIndexFlag { get; private set; }

        /// <summary>
        /// 不建立外键
        /// </summary>
        public bool IsIgnoreFK { get; private set; }

        /// <summary>
        /// 更新时不写入
        /// </summary>
        public bool IsNoUpdate { get; set; }

        /// <summary>
        /// 更新时是否写入（false 同 NoUpdate）
        /// </summary>
        public bool Update
        {
            get => !this.IsNoUpdate;
            set => this.IsNoUpdate = !value;
        }

        /// <summary>
        /// 是否为时间戳列
        /// </summary>
        public bool IsTimeStamp { get; set; }

        /// <summary>
        /// 值是否取自序列
        /// </summary>
        public bool UseSequence { get; set; }

        /// <summary>
        /// 是否为主键
        /// </summary>
        public bool IsPrimaryKey => this.PropertyMeta.Name == "Id";

        public ColumnMeta HasLength(int length) { this.DataTypeLength = length; return this; }

        public ColumnMeta HasLength(string length)
        {
            // Text that is not an integer, such as "MAX" or null, sets -1 (unlimited); "200" sets
            // 200.
            if (int.TryParse(length, out var n)) this.DataTypeLength = n;
            else this.DataTypeLength = -1;
            return this;
        }

        public ColumnMeta HasIndex() { this.HasIndexFlag = true; return this; }

        /// <summary>
        /// Passing false clears the flag but leaves any IndexType set earlier.
        /// </summary>
        public ColumnMeta HasIndex(bool hasIndex) { this.HasIndexFlag = hasIndex; return this; }

        /// <summary>索引的类型（HasIndex(IndexTypeMeta) 给出；默认普通索引）</summary>
        public IndexTypeMeta IndexType { get; private set; }

        /// <summary>为该列建立给定类型的索引（唯一索引在建表/升级时以 CREATE UNIQUE INDEX 建立）</summary>
        public ColumnMeta HasIndex(IndexTypeMeta indexType) { this.HasIndexFlag = true; this.IndexType = indexType; return this; }

        public ColumnMeta IgnoreFK() { this.IsIgnoreFK = true; return this; }

        public ColumnMeta NoUpdate() { this.IsNoUpdate = true; return this; }

        /// <summary>
        /// Returns itself so a chain already holding a column can keep calling MapColumn.
        /// </summary>
        public ColumnMeta MapColumn() => this;

        /// <summary>
        /// Detaches this column from its property. The returned object is no longer the property's
        /// column, so settings made on it afterwards are lost.
        /// </summary>
        public ColumnMeta DontMapColumn() { this.PropertyMeta.DontMapColumn(); return this; }

        public override string ToString() => this.ColumnName;
    }

    /// <summary>
    /// 实体类型的托管属性列表
    /// </summary>
    public class ManagedPropertyList : IEnumerable<IManagedProperty>
    {
        private readonly Type _type;

        public ManagedPropertyList(Type entityType) { _type = entityType; }

        /// <summary>按名称找属性</summary>
        public IManagedProperty FindProperty(string name) => ManagedPropertyRepository.Find(_type, name);

        /// <summary>所有属性</summary>
        public IReadOnlyList<IManagedProperty> GetProperties() => ManagedPropertyRepository.GetProperties(_type);

        /// <summary>
        /// Each enumeration reads the repository again; nothing is cached here.
        /// </summary>
        public IEnumerator<IManagedProperty> GetEnumerator() => this.GetProperties().GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.GetEnumerator();
    }
}
