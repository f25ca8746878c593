/*
 * Helpers used while configuring entity metadata: query starting points for view mappings, a
 * two-table join whose ToString builds backtick-quoted view SQL, and small extensions on
 * EntityMeta, EntityPropertyMeta and entity configuration. TableJoinQuery runs its column selector
 * against a dynamic recorder. It then asks the database for the left table's columns to decide
 * which alias prefixes each selected column. ClientEntities resolves a type name to the metadata
 * held in CommonModel.Entities.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;

namespace CYVIVO.MetaModel
{
    /// <summary>
    /// 视图映射用的查询起点：Meta.MapView(() => Query.From&lt;T&gt;()) 或 Query.Table("表").Join(...)
    /// </summary>
    public static class Query
    {
        /// <summary>
        /// 实体 T 的查询
        /// </summary>
        public static IEntityQueryer<T> From<T>() where T : Entity => DB.Query<T>();

        /// <summary>
        /// 按表名的查询
        /// </summary>
        public static TableQuery Table(string tableName) => new TableQuery(tableName);
    }

    /// <summary>
    /// 按表名的查询：可与另一张表连接并选择列，ToString() 给出视图 SQL
    /// </summary>
    public class TableQuery
    {
        public TableQuery(string tableName)
        {
            this.TableName = tableName;
        }

        public string TableName { get; }

        /// <summary>
        /// 内连接另一张表（本表 leftColumn = 另一表 rightColumn），selector 由列访问器选择列，匿名对象的属性名为列的别名
        /// </summary>
        public TableJoinQuery Join(TableQuery right, string leftColumn, string rightColumn, Func<dynamic, object> selector)
            => new TableJoinQuery(this, right, leftColumn, rightColumn, selector);

        public override string ToString() => "SELECT * FROM `" + this.TableName + "`";
    }

    /// <summary>
    /// 两表连接的视图查询
    /// </summary>
    public class TableJoinQuery
    {
        private readonly TableQuery _left, _right;
        private readonly string _leftColumn, _rightColumn;
        private readonly Func<dynamic, object> _selector;

        internal TableJoinQuery(TableQuery left, TableQuery right, string leftColumn, string rightColumn, Func<dynamic, object> selector)
        {
            _left = left; _right = right; _leftColumn = leftColumn; _rightColumn = rightColumn; _selector = selector;
        }

        /// <summary>
        /// Any member read on the recorder yields a ColumnName holding the member's name, so a
        /// selector such as c =&gt; new { Code = c.ItemCode } captures "ItemCode" without a real
        /// row.
        /// </summary>
        private sealed class ColumnRecorder : DynamicObject
        {
            public override bool TryGetMember(GetMemberBinder binder, out object result)
            {
                result = new ColumnName(binder.Name);
                return true;
            }
        }

        private sealed class ColumnName
        {
            public ColumnName(string name) { this.Name = name; }
            public string Name { get; }
        }

        /// <summary>
        /// 视图 SQL：选择的列先在左表找，左表没有时取右表
        /// </summary>
        public override string ToString()
        {
            // Example: the selector c => new { Code = c.ItemCode, c.Qty }, with left table L
            // having Id and ItemCode and right table R joined on Id = ItemId, gives SELECT
            // a.`ItemCode` AS `Code`, b.`Qty` AS `Qty` FROM `L` a INNER JOIN `R` b ON a.`Id` =
            // b.`ItemId`.
            var selected = _selector(new ColumnRecorder());
            var leftColumns = ReadColumns(_left.TableName);
            var columns = new List<string>();
            foreach (var p in selected.GetType().GetProperties())
            {
                // A property whose value is not a recorded column, such as a constant, is treated
                // as a column named after the property itself.
                var column = (p.GetValue(selected) as ColumnName)?.Name ?? p.Name;
                string source;
                // The left-table check is case-insensitive, and a column missing from the left
                // table is assumed to come from the right one. When the left columns cannot be
                // read, no alias prefix is written.
                if (leftColumns == null) source = "`" + column + "`";
                else source = (leftColumns.Contains(column) ? "a." : "b.") + "`" + column + "`";
                columns.Add(source + " AS `" + p.Name + "`");
            }
            return "SELECT " + string.Join(", ", columns) + " FROM `" + _left.TableName + "` a INNER JOIN `" + _right.TableName
                + "` b ON a.`" + _leftColumn + "` = b.`" + _rightColumn + "`";
        }

        /// <summary>
        /// Runs a database query on every ToString call of the join.
        /// </summary>
        private static HashSet<string> ReadColumns(string tableName)
        {
            try
            {
                using (var db = CYVIVO.Data.DbAccesserFactory.Create())
                {
                    // LIMIT 0 returns no rows, only the column schema.
                    var table = db.ExecuteDataTable("SELECT * FROM `" + tableName + "` LIMIT 0");
                    return new HashSet<string>(table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName), StringComparer.OrdinalIgnoreCase);
                }
            }
            catch (Exception)
            {
                // 读不到表结构时列不加表前缀
                return null;
            }
        }
    }

    /// <summary>
    /// 标记类型为实体元数据类型（只作标记）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class EntityMetaAttribute : Attribute
    {
    }

    /// <summary>
    /// 实体配置映射到查询视图（视图由查询对象给出，而非 SQL 文本）
    /// </summary>
    public static class EntityConfigViewExtension
    {
        /// <summary>
        /// 映射到视图：查询在需要时才构造
        /// </summary>
        public static EntityMeta MapView<TEntity>(this EntityConfig<TEntity> config, Func<object> viewQuery) => config.Meta.MapView(viewQuery);
    }

    /// <summary>
    /// 实体属性元数据的扩展
    /// </summary>
    public static class EntityPropertyMetaMappingExtension
    {
        /// <summary>
        /// 属性是否映射到表的字段
        /// </summary>
        public static bool IsMappingField(this EntityPropertyMeta propertyMeta)
        {
            // A null property meta counts as not mapped instead of throwing.
            return propertyMeta != null && propertyMeta.IsMapped;
        }
    }

    public partial class EntityMeta
    {
        /// <summary>
        /// 实体主键的类型（实体继承的 Entity&lt;TKey&gt; 的 TKey）
        /// </summary>
        public Type IdType
        {
            get
            {
                // Walks the base-class chain for the first closed Entity<TKey>; a class deriving
                // from Entity<int> yields int, and a type with no such base yields object.
                for (var type = this.EntityType; type != null; type = type.BaseType)
                {
                    if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(CYVIVO.Domain.Entity<>))
                        return type.GetGenericArguments()[0];
                }
                return typeof(object);
            }
        }

        /// <summary>
        /// 子列表属性的元数据；属性不是子列表属性时为空
        /// </summary>
        public EntityPropertyMeta ChildrenProperty(CYVIVO.ManagedProperty.IManagedProperty property)
        {
            // Goes through Property, so a list property not yet listed is added to the entity's
            // properties.
            return property is CYVIVO.Domain.IListProperty ? this.Property(property) : null;
        }
    }

    public partial class EntityPropertyMeta
    {
        /// <summary>
        /// 同一实体的另一属性（链式配置：.Property(A).DontMapColumn().Property(B)...）
        /// </summary>
        public EntityPropertyMeta Property(IManagedProperty property) => this.Owner.Property(property);

        /// <summary>
        /// 映射到列并设置列的默认值
        /// </summary>
        public ColumnMeta DefaultValue(object value)
        {
            // Maps the property first, so setting a default also turns an unmapped property into a
            // column.
            var column = this.MapColumn();
            column.DefaultValue = value;
            return column;
        }
    }

    /// <summary>
    /// 客户端可用的实体元数据：按实体类型名（FullName 或带程序集的限定名）查找
    /// </summary>
    public static class ClientEntities
    {
        /// <summary>
        /// 类型名对应的实体元数据；找不到或不是实体类型时为 null
        /// </summary>
        public static EntityMeta Find(string typeName)
        {
            if (string.IsNullOrWhiteSpace(typeName)) return null;
            // Type.GetType without an assembly-qualified name searches only the calling assembly
            // and the core library, so the configured entity types are searched next by FullName
            // or qualified name.
            var type = Type.GetType(typeName, false)
                ?? EntityConfig.GetConfiguredEntityTypes().FirstOrDefault(t => t != null && (t.FullName == typeName || t.GetQualifiedName() == typeName));
            return type == null ? null : CommonModel.Entities.Find(type);
        }
    }
}
