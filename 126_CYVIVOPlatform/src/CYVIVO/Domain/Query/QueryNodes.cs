/*
 * Builds and renders the condition tree of a query. Constraints are made through
 * QueryNodeExtension or QueryFactory, combined with And and Or, and later turned into SQL text by
 * QueryFactory.Render. Render passes a SqlContext that collects parameter values. Null is treated
 * as "no condition" throughout: And and Or return the other side, GroupConstraint drops null items
 * and empty renderings, and Render returns null. Tables get process-wide unique aliases, so a
 * subquery never clashes with an outer query. JoinSource chains joined tables back to the original
 * source, and MainTableWhereAppender lets subclasses inject one extra main-table condition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Domain.ORM;
using CYVIVO.ManagedProperty;

namespace CYVIVO.Domain.Query
{
    /// <summary>
    /// 查询树的节点
    /// </summary>
    public interface IQueryNode { }

    /// <summary>
    /// 条件
    /// </summary>
    public interface IConstraint : IQueryNode { }

    /// <summary>
    /// 查询的来源：主表与连接的表
    /// </summary>
    public interface ISource : IQueryNode
    {
        /// <summary>找到仓库对应的表</summary>
        ITableSource FindTable(IRepository repository);
    }

    /// <summary>连接的类型</summary>
    public enum JoinType
    {
        InnerJoin,
        LeftOuterJoin,
        RightOuterJoin,
    }

    /// <summary>
    /// 连接
    /// </summary>
    public interface IJoin : IQueryNode
    {
        ITableSource Left { get; }
        ITableSource Right { get; }
        JoinType JoinType { get; }
        IConstraint Condition { get; set; }
    }

    /// <summary>
    /// 写出 SQL 的节点
    /// </summary>
    internal interface ISqlNode
    {
        string Render(SqlContext ctx);
    }

    /// <summary>已翻译为 SQL 的条件</summary>
    internal class SqlConstraint : IConstraint, ISqlNode
    {
        /// <summary>
        /// The SQL is written exactly as stored, without parameters.
        /// </summary>
        public SqlConstraint(string sql) { this.Sql = sql; }
        public string Sql { get; }
        public string Render(SqlContext ctx) => this.Sql;
        public override string ToString() => this.Sql;
    }

    /// <summary>多个条件的 And / Or</summary>
    internal class GroupConstraint : IConstraint, ISqlNode
    {
        public GroupConstraint(bool isAnd, IEnumerable<IConstraint> items)
        {
            this.IsAnd = isAnd;
            // Null items are removed here, so And or Or over a null side keeps only real
            // conditions.
            this.Items = items.Where(i => i != null).ToList();
        }

        public bool IsAnd { get; }
        public List<IConstraint> Items { get; }

        public string Render(SqlContext ctx)
        {
            // Items that render null or empty are left out. With none left, the whole group
            // renders null; with one, it is returned without parentheses. For example, And(a,
            // Or(b, c)) renders as "(a AND (b OR c))".
            var parts = this.Items.Select(i => QueryFactory.Render(i, ctx)).Where(s => !string.IsNullOrEmpty(s)).ToList();
            if (parts.Count == 0) return null;
            if (parts.Count == 1) return parts[0];
            return "(" + string.Join(this.IsAnd ? " AND " : " OR ", parts) + ")";
        }
    }

    /// <summary>列与值的比较</summary>
    internal class ColumnConstraint : IConstraint, ISqlNode
    {
        public ColumnConstraint(IColumnNode column, string op, object value)
        {
            this.Column = column;
            this.Operator = op;
            this.Value = value;
        }

        public IColumnNode Column { get; }
        public string Operator { get; }
        public object Value { get; }

        public string Render(SqlContext ctx)
        {
            var col = QueryFactory.ColumnSql(this.Column);
            if (this.Operator == "IN" || this.Operator == "NOT IN")
            {
                // A string is one value, not a sequence of characters, and any other
                // non-enumerable value is wrapped as a single item. Nulls and duplicates are
                // removed, so In(new[] { 1, 1, null, 2 }) becomes "col IN (p1, p2)".
                var values = (this.Value is string || !(this.Value is IEnumerable e) ? new[] { this.Value } : e.Cast<object>()).Where(v => v != null).Distinct().ToList();
                // An empty IN renders "1=0" and matches no rows. An empty NOT IN renders null,
                // which an enclosing group drops, so it adds no restriction.
                if (values.Count == 0) return this.Operator == "IN" ? "1=0" : null;
                return col + " " + this.Operator + " (" + string.Join(", ", values.Select(ctx.AddParameter)) + ")";
            }
            // A null value with "<>" becomes IS NOT NULL, and with any other operator IS NULL.
            if (this.Value == null)
                return col + (this.Operator == "<>" ? " IS NOT NULL" : " IS NULL");
            // Comparing two columns adds no parameter.
            if (this.Value is IColumnNode other)
                return col + " " + this.Operator + " " + QueryFactory.ColumnSql(other);
            // The literal's SQL is inserted verbatim.
            if (this.Value is LiteralNode lit)
                return col + " " + this.Operator + " " + lit.Sql;
            return col + " " + this.Operator + " " + ctx.AddParameter(this.Value);
        }
    }

    /// <summary>EXISTS 子查询</summary>
    internal class ExistsConstraint : IConstraint, ISqlNode
    {
        public ExistsConstraint(IQuery query, bool isNot) { this.Query = query; this.IsNot = isNot; }
        public IQuery Query { get; }
        public bool IsNot { get; }

        public string Render(SqlContext ctx)
        {
            // The query must be a SqlQuery, for example one from QueryFactory.Query. Its subquery
            // is built with the same context as the outer query.
            var q = (SqlQuery)this.Query;
            var sql = q.BuildSubquery(ctx);
            return (this.IsNot ? "NOT " : "") + "EXISTS (" + sql + ")";
        }
    }

    /// <summary>来源连接一张表（QueryFactory.Join 的结果）</summary>
    internal class JoinSource : ISource
    {
        public JoinSource(ISource from, TableSource table, IConstraint condition, JoinKind kind)
        {
            this.From = from; this.Table = table; this.Condition = condition; this.Kind = kind;
        }
        public ISource From { get; }
        public TableSource Table { get; }
        public IConstraint Condition { get; }
        public JoinKind Kind { get; }

        /// <summary>
        /// Searches from the most recently joined table back through earlier sources, matching on
        /// the exact entity type.
        /// </summary>
        public ITableSource FindTable(IRepository repository)
            => repository != null && this.Table.EntityType == repository.EntityType ? this.Table : this.From.FindTable(repository);
    }

    /// <summary>直接写入 SQL 的值</summary>
    public class LiteralNode : IQueryNode
    {
        /// <summary>
        /// The text is written into SQL without any parameterization.
        /// </summary>
        public LiteralNode(string sql) { this.Sql = sql; }
        public string Sql { get; }
        public override string ToString() => this.Sql;
    }

    /// <summary>
    /// 列的值（按条件更新时的 SET 项）
    /// </summary>
    public class ColumnValue
    {
        /// <summary>属性</summary>
        public IManagedProperty Property { get; set; }
        /// <summary>值；LiteralNode 时直接写入 SQL</summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// 查询树的访问者：依次访问查询的连接
    /// </summary>
    public abstract class QueryNodeVisitor
    {
        /// <summary>访问节点</summary>
        protected virtual IQueryNode Visit(IQueryNode node)
        {
            // Joins are visited over a copy, so VisitJoin may change query.Joins. For a query the
            // results are discarded and the query itself is returned.
            if (node is IQuery query)
            {
                foreach (var join in query.Joins.ToList()) this.VisitJoin(join);
            }
            else if (node is IJoin join)
            {
                return this.VisitJoin(join);
            }
            return node;
        }

        /// <summary>访问连接</summary>
        protected virtual IJoin VisitJoin(IJoin node) => node;
    }

    /// <summary>
    /// 向查询的主表追加一个条件
    /// </summary>
    public abstract class MainTableWhereAppender
    {
        /// <summary>为真时条件加在已有条件之后</summary>
        public bool AddConditionToLast { get; set; }

        /// <summary>追加条件</summary>
        public void Append(IQuery query)
        {
            // Queries without a main table, such as SQLServerQuery, are left unchanged.
            if (query?.MainTable == null) return;
            var condition = this.GetCondition(query.MainTable, query);
            if (condition == null) return;
            var where = query.Where;
            // With AddConditionToLast false, the new condition comes first. For example, an
            // existing w and a new c give "(c AND w)".
            query.Where = where == null ? condition
                : this.AddConditionToLast ? QueryFactory.Instance.And(where, condition) : QueryFactory.Instance.And(condition, where);
        }

        /// <summary>主表上的条件；null 表示不追加</summary>
        protected abstract IConstraint GetCondition(ITableSource mainTable, IQuery query);
    }

    /// <summary>
    /// 查询节点的扩展方法
    /// </summary>
    public static class QueryNodeExtension
    {
        /// <summary>
        /// The value may be a column node or a LiteralNode; ColumnConstraint.Render writes those
        /// without parameters.
        /// </summary>
        public static IConstraint Equal(this IColumnNode column, object value) => new ColumnConstraint(column, "=", value);
        public static IConstraint NotEqual(this IColumnNode column, object value) => new ColumnConstraint(column, "<>", value);
        public static IConstraint Greater(this IColumnNode column, object value) => new ColumnConstraint(column, ">", value);
        public static IConstraint GreaterOrEqual(this IColumnNode column, object value) => new ColumnConstraint(column, ">=", value);
        public static IConstraint Less(this IColumnNode column, object value) => new ColumnConstraint(column, "<", value);
        public static IConstraint LessOrEqual(this IColumnNode column, object value) => new ColumnConstraint(column, "<=", value);
        public static IConstraint In(this IColumnNode column, object values) => new ColumnConstraint(column, "IN", values);
        public static IConstraint NotIn(this IColumnNode column, object values) => new ColumnConstraint(column, "NOT IN", values);
        public static IConstraint And(this IConstraint left, IConstraint right) => QueryFactory.Instance.And(left, right);
        public static IConstraint Or(this IConstraint left, IConstraint right) => QueryFactory.Instance.Or(left, right);
    }

    public partial class QueryFactory
    {
        /// <summary>And 连接两个条件（任一为 null 时返回另一个）</summary>
        public IConstraint And(IConstraint left, IConstraint right)
        {
            // A null side leaves the other side unchanged, so conditions can be built up starting
            // from null.
            if (left == null) return right;
            if (right == null) return left;
            return new GroupConstraint(true, new[] { left, right });
        }

        /// <summary>Or 连接两个条件</summary>
        public IConstraint Or(IConstraint left, IConstraint right)
        {
            if (left == null) return right;
            if (right == null) return left;
            return new GroupConstraint(false, new[] { left, right });
        }

        /// <summary>直接写入 SQL 的值</summary>
        public LiteralNode Literal(string sql) => new LiteralNode(sql);

        /// <summary>列与值相等的条件</summary>
        public IConstraint Constraint(IQueryNode column, object value)
            => new ColumnConstraint((IColumnNode)column, "=", value);

        /// <summary>EXISTS 条件</summary>
        public IConstraint Exists(IQuery query, bool isNot = false) => new ExistsConstraint(query, isNot);

        /// <summary>以实体仓库为主表的新查询（别名各不相同，作子查询时不与外层查询的表混淆）</summary>
        public IQuery Query(IRepository repository) => new SqlQuery(repository.EntityType, UniqueAlias());

        /// <summary>还没有加入查询的表：以 Join 连接到查询的来源</summary>
        public ITableSource Table(IRepository repository)
            => new TableSource(DbTable.For(repository.EntityType) ?? throw new InvalidOperationException("实体 " + repository.EntityType.FullName + " 没有映射到数据表。"),
                UniqueAlias(), repository.EntityType);

        /// <summary>来源连接一张表；结果赋给查询的 From 时该表加入查询</summary>
        public ISource Join(ISource from, ITableSource table, IConstraint condition, JoinType joinType)
            => new JoinSource(from, (TableSource)table, condition,
                joinType == JoinType.InnerJoin ? JoinKind.Inner : joinType == JoinType.RightOuterJoin ? JoinKind.Right : JoinKind.Left);

        /// <summary>
        /// Static and shared by every instance and thread. Interlocked.Increment gives each call a
        /// distinct number, producing Q1, Q2 and so on.
        /// </summary>
        private static int _aliasIndex;
        private static string UniqueAlias() => "Q" + System.Threading.Interlocked.Increment(ref _aliasIndex);

        internal static string ColumnSql(IColumnNode column)
            => column is ColumnNode n ? n.Sql : column.Owner.Alias + "." + DbTable.Quote(column.ColumnName);

        /// <summary>
        /// A null node renders null, which means no condition. A node that cannot render itself,
        /// such as PropertyConstraint, throws here; EntityQueryerConstraintExtension.Where handles
        /// that one instead.
        /// </summary>
        internal static string Render(IQueryNode node, SqlContext ctx)
        {
            if (node == null) return null;
            if (node is ISqlNode s) return s.Render(ctx);
            throw new NotSupportedException("不支持的查询节点：" + node.GetType().Name);
        }
    }
}
