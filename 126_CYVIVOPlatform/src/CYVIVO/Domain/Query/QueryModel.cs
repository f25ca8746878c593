/*
 * Defines the public view of a query's tables, columns, sort items and overall structure, plus the
 * internal classes behind them. A TableSource acts as both a table in the query and its own join:
 * it is the right side, Left points to the table it joins, and Kind selects the join type.
 * ColumnNode ties a mapped DbColumn to its owning table and renders as the table alias, a dot, and
 * the quoted column name. OrderByNode keeps the SQL text to sort by and, when that text is not a
 * single table column, wraps it in a column node that has no owner. QueryFactory.OrderBy builds
 * sort items from either kind of column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CYVIVO.Domain.ORM;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Domain.Query
{
    /// <summary>
    /// 查询中的一列
    /// </summary>
    public interface IColumnNode : IQueryNode
    {
        /// <summary>列所在的表</summary>
        ITableSource Owner { get; }
        /// <summary>列名</summary>
        string ColumnName { get; }
        /// <summary>对应的托管属性</summary>
        IManagedProperty Property { get; }
    }

    /// <summary>
    /// 查询中的一个表
    /// </summary>
    public interface ITableSource : IQueryNode
    {
        /// <summary>表的别名</summary>
        string Alias { get; }
        /// <summary>表对应的实体仓库</summary>
        IRepository EntityRepository { get; }
        /// <summary>找到托管属性映射的列</summary>
        IColumnNode FindColumn(IManagedProperty property);
    }

    /// <summary>
    /// 排序项
    /// </summary>
    public interface IOrderBy
    {
        /// <summary>排序的列</summary>
        IColumnNode Column { get; }
        /// <summary>方向</summary>
        ListSortDirection Direction { get; }
    }

    /// <summary>
    /// 一个 SQL 查询的结构：主表、条件、排序、分组
    /// </summary>
    public interface IQuery : IQueryNode
    {
        /// <summary>
        /// This is null for SQLServerQuery, so callers must check it before using it.
        /// </summary>
        ITableSource MainTable { get; }
        IList<IOrderBy> OrderBy { get; }
        IList<string> GroupBy { get; }
        /// <summary>所有条件（And 连接）；设置时替换原有条件</summary>
        IConstraint Where { get; set; }
        /// <summary>查询的表（主表与连接的表）；赋值 QueryFactory.Join 的结果时把连接的表加入查询</summary>
        ISource From { get; set; }
        /// <summary>连接</summary>
        IList<IJoin> Joins { get; }
        /// <summary>
        /// 选择的内容：没有指定（选择主表的所有映射列）时为 null；
        /// 设为 QueryFactory.Literal("1") 等字面量时只选择这一项（如 EXISTS 子查询）
        /// </summary>
        IQueryNode Selection { get; set; }
        /// <summary>生成 SQL，值为参数</summary>
        string ToSql(out List<object> parameters);
    }

    /// <summary>
    /// Render ignores the context because a column reference never adds parameters.
    /// </summary>
    internal class ColumnNode : IColumnNode, ISqlNode
    {
        public string Render(SqlContext ctx) => this.Sql;

        public ColumnNode(TableSource owner, DbColumn column)
        {
            this.Table = owner;
            this.Column = column;
        }

        public TableSource Table { get; }
        public DbColumn Column { get; }
        public ITableSource Owner => this.Table;
        public string ColumnName => this.Column.Name;
        public IManagedProperty Property => this.Column.Property;
        /// <summary>
        /// The alias is used as given and only the column name is quoted. This produces the same
        /// text that QueryFactory.ColumnSql builds for a ColumnNode.
        /// </summary>
        public string Sql => this.Table.Alias + "." + DbTable.Quote(this.Column.Name);
        public override string ToString() => this.Sql;
    }

    internal class OrderByNode : IOrderBy
    {
        /// <summary>
        /// When no column is given, the sort SQL itself becomes ColumnName, and Owner and Property
        /// are null. Code that reads Column must allow for that.
        /// </summary>
        public OrderByNode(string sql, ListSortDirection direction, IColumnNode column = null)
        {
            this.Sql = sql;
            this.Direction = direction;
            // 不是某表的一列时（表达式、视图属性），列名即排序的 SQL
            this.Column = column ?? new ExpressionColumnNode(sql);
        }

        private sealed class ExpressionColumnNode : IColumnNode
        {
            public ExpressionColumnNode(string sql) { this.ColumnName = sql; }
            public ITableSource Owner => null;
            public string ColumnName { get; }
            public IManagedProperty Property => null;
        }

        public string Sql { get; }
        public IColumnNode Column { get; }
        public ListSortDirection Direction { get; }
        /// <summary>
        /// Appends ASC for any direction other than Descending.
        /// </summary>
        public override string ToString() => this.Sql + (this.Direction == ListSortDirection.Descending ? " DESC" : " ASC");
    }

    /// <summary>
    /// Main marks the query's own table. Only Inner and Right have their own JoinType mapping.
    /// </summary>
    internal enum JoinKind { Main, Inner, Left, Right }

    internal class TableSource : ITableSource, IJoin
    {
        /// <summary>
        /// Kind, Name, Left, Condition and NavigationKey are set after construction by whoever adds
        /// the table to a query.
        /// </summary>
        public TableSource(DbTable table, string alias, Type entityType)
        {
            this.Table = table;
            this.Alias = alias;
            this.EntityType = entityType;
        }

        public DbTable Table { get; }
        public string Alias { get; }
        public Type EntityType { get; }
        public JoinKind Kind { get; set; }

        /// <summary>调用者给出的表名（别名），查询表达式中同名的参数对应此表</summary>
        public string Name { get; set; }

        /// <summary>连接条件</summary>
        public IConstraint Condition { get; set; }

        /// <summary>连接条件（SQL）</summary>
        public string JoinCondition
        {
            // Write-only. Raw SQL is wrapped as a SqlConstraint, and null clears the condition.
            set => this.Condition = value == null ? null : new SqlConstraint(value);
        }

        /// <summary>连接的左表</summary>
        public ITableSource Left { get; set; }

        /// <summary>
        /// The table is always the right side of its own join.
        /// </summary>
        ITableSource IJoin.Right => this;

        /// <summary>
        /// Main and Left both report LeftOuterJoin.
        /// </summary>
        JoinType IJoin.JoinType => this.Kind == JoinKind.Inner ? JoinType.InnerJoin : this.Kind == JoinKind.Right ? JoinType.RightOuterJoin : JoinType.LeftOuterJoin;
        /// <summary>通过引用导航自动加入时的路径键</summary>
        public string NavigationKey { get; set; }

        /// <summary>
        /// The repository is looked up again on every access rather than being stored.
        /// </summary>
        public IRepository EntityRepository => RepositoryFactory.Find(this.EntityType);

        /// <summary>
        /// Returns null when the property has no mapped column in this table. Each call creates a
        /// new ColumnNode.
        /// </summary>
        public IColumnNode FindColumn(IManagedProperty property)
        {
            var c = this.Table.FindColumn(property);
            return c == null ? null : new ColumnNode(this, c);
        }
    }

    /// <summary>
    /// 查询结构的工厂
    /// </summary>
    public partial class QueryFactory
    {
        /// <summary>
        /// A single shared factory. Alias numbering is static, so it does not depend on which
        /// instance is used.
        /// </summary>
        public static QueryFactory Instance { get; } = new QueryFactory();

        /// <summary>
        /// 按列排序
        /// </summary>
        public IOrderBy OrderBy(IColumnNode column, ListSortDirection direction = ListSortDirection.Ascending)
        {
            // A null column throws ArgumentNullException here instead of failing later when the
            // SQL is rendered.
            if (column == null) throw new ArgumentNullException(nameof(column));
            var node = column as ColumnNode;
            // Any column that is not a ColumnNode must have a non-null Owner to build its
            // alias-qualified name.
            var sql = node != null ? node.Sql : column.Owner.Alias + "." + DbTable.Quote(column.ColumnName);
            return new OrderByNode(sql, direction, column);
        }
    }
}

namespace CYVIVO.Domain
{
    /// <summary>
    /// 排序信息
    /// </summary>
    [Serializable]
    public class OrderInfo
    {
        /// <summary>属性名</summary>
        public string Property { get; set; }
        /// <summary>方向</summary>
        public ListSortDirection SortOrder { get; set; }
        /// <summary>顺序</summary>
        public int SortIndex { get; set; }
    }
}
