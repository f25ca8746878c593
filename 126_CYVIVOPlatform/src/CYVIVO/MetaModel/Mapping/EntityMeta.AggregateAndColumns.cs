/*
 * Extends entity metadata with aggregate and column settings: unique composite indexes, the root,
 * child or extension category, and the parent reference used to walk up to the aggregate root. It
 * also gives the display property. All of these come from the entity type's attributes and its
 * registered managed properties. Column options are chained setters that return the column. The
 * typed EntityMeta<T> methods return the typed instance so lambda-based configuration can continue
 * in one chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MetaModel
{
    /// <summary>
    /// 实体在聚合中的类别
    /// </summary>
    public enum EntityCategory
    {
        /// <summary>聚合根（[RootEntity]）</summary>
        Root,
        /// <summary>聚合子（[ChildEntity]，或有父引用）</summary>
        Child,
        /// <summary>既非聚合根也非聚合子的实体（扩展、视图模型、查询条件等）</summary>
        Extention,
        /// <summary>同 Extention</summary>
        Extension = Extention,
    }

    public partial class EntityMeta
    {
        /// <summary>
        /// 唯一的组合索引（IndexUniqueGroupOnProperties 给出）
        /// </summary>
        public IList<IManagedProperty[]> UniqueIndexGroups { get; } = new List<IManagedProperty[]>();

        /// <summary>
        /// 在多个属性上建立唯一的组合索引：建表时创建 UNIQUE 索引
        /// </summary>
        public EntityMeta IndexUniqueGroupOnProperties(params IManagedProperty[] properties)
        {
            // Null or empty arrays are ignored; each call adds its own group, and equal groups are
            // not merged.
            if (properties != null && properties.Length > 0) this.UniqueIndexGroups.Add(properties);
            return this;
        }

        /// <summary>
        /// 属性的映射元数据（同 Property(property)）
        /// </summary>
        public EntityPropertyMeta this[IManagedProperty property] => this.Property(property);

        /// <summary>
        /// 设置列长度（列须属于本实体的属性），返回实体元数据以便继续配置
        /// </summary>
        public EntityMeta HasLength(ColumnMeta column, int length)
        {
            if (column == null) throw new ArgumentNullException(nameof(column));
            // Returns the entity metadata, not the column, so entity-level calls can follow in the
            // chain.
            column.HasLength(length);
            return this;
        }

        /// <summary>
        /// 实体在聚合中的类别：有 [RootEntity] 为根，有 [ChildEntity] 或父引用属性为子，其余为 Extention
        /// </summary>
        public EntityCategory EntityCategory
        {
            get
            {
                // Attributes are looked up including inherited ones, and Root is checked first, so
                // a type carrying both attributes counts as a root.
                if (Attribute.IsDefined(this.EntityType, typeof(RootEntityAttribute), true)) return EntityCategory.Root;
                if (Attribute.IsDefined(this.EntityType, typeof(ChildEntityAttribute), true) || this.ParentReference != null) return EntityCategory.Child;
                return EntityCategory.Extention;
            }
        }

        /// <summary>
        /// 指向父实体的引用 Id 属性（聚合子实体；树型的上级引用不算）；没有时为 null
        /// </summary>
        private IRefIdProperty ParentReference
            => this.OwnProperties().OfType<IRefIdProperty>()
                .FirstOrDefault(p => p.IsParentReference && p.RefEntityType != null && !p.RefEntityType.IsAssignableFrom(this.EntityType));

        /// <summary>
        /// 指向父实体的引用实体属性（它的引用 Id 属性为父引用）的元数据；没有时为 null
        /// </summary>
        public EntityPropertyMeta FindParentReferenceProperty()
        {
            // The parent reference ignores references whose target is this type or one of its base
            // types, so a tree's link to its own type does not make the entity a child. The first
            // property that qualifies wins.
            var parent = this.ParentReference;
            // The entity property is matched through its RefIdProperty; if none matches, the
            // result is null even though a parent reference exists.
            var property = parent == null ? null : this.OwnProperties().OfType<IRefEntityProperty>().FirstOrDefault(p => p.RefIdProperty == parent);
            return property == null ? null : this.Property(property);
        }

        /// <summary>实体类型的托管属性（先运行类型的静态构造，使属性字段完成注册）</summary>
        private IReadOnlyList<IManagedProperty> OwnProperties()
        {
            // Runs the type's static initialization first so that properties declared in static
            // fields are registered before they are listed.
            ManagedPropertyRepository.EnsureInitialized(this.EntityType);
            return ManagedPropertyRepository.GetProperties(this.EntityType);
        }

        /// <summary>
        /// 聚合子实体沿父引用向上找到的聚合根的元数据；本身是根（或找不到父）时为自己
        /// </summary>
        public EntityMeta AggtRoot
        {
            get
            {
                var meta = this;
                var visited = new HashSet<Type>();
                // The visited set stops cycles: with A a child of B and B a child of A, the walk
                // returns A when it reaches A a second time. Example: for a child whose parent is
                // a child of a root, the root is returned after two steps up.
                while (visited.Add(meta.EntityType))
                {
                    if (meta.EntityCategory == EntityCategory.Root) return meta;
                    var parentType = meta.ParentReference?.RefEntityType;
                    if (parentType == null) return meta;
                    meta = EntityConfig.GetMeta(parentType) ?? meta;
                }
                return meta;
            }
        }

        /// <summary>
        /// 显示属性（DisplayMember 对应的托管属性）；没有时为 null
        /// </summary>
        public IManagedProperty DisplayProperty
            => string.IsNullOrEmpty(this.DisplayMember) ? null : this.OwnProperties().FirstOrDefault(p => p.Name == this.DisplayMember);
    }

    public partial class EntityPropertyMeta
    {
        /// <summary>
        /// 映射到列并建立索引
        /// </summary>
        public ColumnMeta HasIndex() => this.MapColumn().HasIndex();
    }

    public partial class ColumnMeta
    {
        /// <summary>
        /// 插入行时不写这一列（由数据库默认值或后续的修改给出）
        /// </summary>
        public bool IsNoInsert { get; set; }

        /// <summary>
        /// 写这一列时使用数据库的当前时间（NOW()），不用实体上的值
        /// </summary>
        public bool IsUseDbTime { get; set; }

        /// <summary>
        /// 指定列名
        /// </summary>
        public ColumnMeta HasColumnName(string columnName)
        {
            // A null or blank name throws instead of setting an empty column name.
            if (string.IsNullOrWhiteSpace(columnName)) throw new ArgumentException("列名不能为空。", nameof(columnName));
            this.ColumnName = columnName;
            return this;
        }

        /// <summary>
        /// 列可为空
        /// </summary>
        public ColumnMeta IsNullable()
        {
            this.IsRequired = false;
            return this;
        }

        /// <summary>
        /// 插入行时不写这一列
        /// </summary>
        public ColumnMeta NoInsert()
        {
            this.IsNoInsert = true;
            return this;
        }

        /// <summary>
        /// 写这一列时使用数据库的当前时间
        /// </summary>
        public ColumnMeta UseDbTime()
        {
            this.IsUseDbTime = true;
            return this;
        }
    }

    public partial class EntityMeta<T>
    {
        /// <summary>映射到数据表（返回带类型的元数据，以便继续用 p =&gt; p.Xxx 配置）</summary>
        public new EntityMeta<T> MapTable(string tableName)
        {
            // Calls the base mapping and returns the typed instance so that p => p.Xxx calls can
            // follow.
            base.MapTable(tableName);
            return this;
        }

        /// <summary>映射到数据表，表名由类型名得出</summary>
        public new EntityMeta<T> MapTable()
        {
            base.MapTable();
            return this;
        }

        /// <summary>映射所有可映射的属性到列</summary>
        public new EntityMeta<T> MapAllProperties()
        {
            base.MapAllProperties();
            return this;
        }

        /// <summary>
        /// 在表达式 p =&gt; p.Xxx 所指属性的列上建立索引
        /// </summary>
        public EntityMeta<T> HasIndex<TProperty>(Expression<Func<T, TProperty>> property)
        {
            // Goes through MapColumn and then indexes the column; the returned ColumnMeta is
            // dropped so the chain stays on the entity.
            this.Property(property).HasIndex();
            return this;
        }
    }
}
