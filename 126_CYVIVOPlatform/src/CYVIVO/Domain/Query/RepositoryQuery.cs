/*
 * Builds the query behind a view mapping. It can optionally inner-join a second repository's query
 * on a condition written as an expression tree and merge both tables' columns into one projection.
 * UnionFields.Field is only a marker: it is never run, and UnionCondition recognizes it in the
 * expression to turn it into a column reference. ToQuery creates the main SqlQuery. It adds the
 * join through a callback that registers the right-hand table before translating the condition, so
 * both aliases can be resolved. It then builds the projection as pairs of a column's SQL and its
 * output name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain.Query;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 两个查询合并时选择的列
    /// </summary>
    public enum SelectUnion
    {
        /// <summary>两个表的所有列；后一个表中与前一个表同名的列以“别名_列名”为名</summary>
        All,
        /// <summary>两个表的列，同名的列只取一次（取后一个表的）</summary>
        NotAll
    }

    /// <summary>
    /// 合并条件中按表别名与列名引用的列：x =&gt; x.Field("T", 列名) == x.Field("B", 列名)
    /// </summary>
    public sealed class UnionFields
    {
        /// <summary>
        /// The class cannot be instantiated. It only appears as the lambda parameter type, and
        /// Field is only read from the expression tree.
        /// </summary>
        private UnionFields() { }

        /// <summary>别名为 <paramref name="alias"/> 的表的列 <paramref name="columnName"/>（只用于合并条件的表达式中）</summary>
        public object Field(string alias, string columnName)
            => throw new NotSupportedException("UnionFields.Field 只用于合并条件的表达式中。");
    }

    /// <summary>
    /// 仓库上的查询（视图映射用）：Alias 给出主表的别名，UnionAll 按条件连接另一个仓库的查询并合并两表的列；
    /// Meta.MapView(() =&gt; RF.Find&lt;A&gt;().Query.Alias("T").UnionAll&lt;B&gt;(RF.Find&lt;B&gt;().Query.Alias("B"), SelectUnion.NotAll, x =&gt; x.Field("T", c) == x.Field("B", c)))
    /// </summary>
    public class RepositoryQuery : CYVIVO.Domain.Query.IQueryProvider
    {
        private readonly EntityRepository _repository;
        private string _alias;
        private RepositoryQuery _other;
        private SelectUnion _select;
        private LambdaExpression _condition;

        internal RepositoryQuery(EntityRepository repository)
        {
            _repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }

        /// <summary>主表的别名（合并条件中用它指表）</summary>
        public RepositoryQuery Alias(string alias)
        {
            _alias = alias;
            return this;
        }

        /// <summary>
        /// 按条件连接实体 <typeparamref name="TOther"/> 的查询（内连接），选择两个表的列（同名列按 <paramref name="select"/> 处理）
        /// </summary>
        public RepositoryQuery UnionAll<TOther>(RepositoryQuery other, SelectUnion select, Expression<Func<UnionFields, bool>> condition) where TOther : Entity
        {
            if (other == null) throw new ArgumentNullException(nameof(other));
            if (condition == null) throw new ArgumentNullException(nameof(condition));
            // TOther must be the other query's entity type or one of its base types.
            if (!typeof(TOther).IsAssignableFrom(other._repository.EntityType))
                throw new ArgumentException("合并的查询不是实体 " + typeof(TOther).FullName + " 的查询。", nameof(other));
            // A second merge throws instead of replacing the first.
            if (_other != null) throw new NotSupportedException("一个查询只能合并一个查询。");
            _other = other;
            _select = select;
            _condition = condition;
            return this;
        }

        /// <summary>是否忽略租户（平台的查询不按租户过滤，忽略与否结果相同）</summary>
        public RepositoryQuery IgnoreTenant(bool ignore)
        {
            this.IsIgnoreTenant = ignore;
            return this;
        }

        /// <summary>是否忽略租户</summary>
        public bool IsIgnoreTenant { get; private set; }

        /// <summary>
        /// Without a merge, the result is the plain main-table query with the given alias.
        /// </summary>
        public IQuery ToQuery()
        {
            var query = new SqlQuery(_repository.EntityType, _alias);
            if (_other == null) return query;
            var main = query.Main;
            var tables = new List<TableSource> { main };
            // The right table is added to the list before Predicate runs, so a Field call can
            // refer to it. Reading tables[1] afterwards relies on AddJoin having invoked this
            // callback.
            query.AddJoin(_other._repository.EntityType, JoinKind.Inner, _other._alias, right =>
            {
                tables.Add(right);
                return new UnionCondition(query, tables).Predicate(_condition.Body);
            });
            var right = tables[1];

            // Main-table columns come first. Each entry pairs an alias-qualified quoted column
            // with its output name.
            var projection = main.Table.Columns.Select(c => new KeyValuePair<string, string>(main.Alias + "." + DbTable.Quote(c.Name), c.Name)).ToList();
            // Names are compared case-insensitively, so "ID" and "Id" count as the same name.
            var names = new HashSet<string>(projection.Select(p => p.Value), StringComparer.OrdinalIgnoreCase);
            foreach (var c in right.Table.Columns)
            {
                var name = c.Name;
                // Suppose T has Id and Name, and the joined table has Id and Code. With NotAll,
                // the main table's Id is dropped, giving T.Name, then the joined Id, then Code.
                // With All, the joined Id is output as the right alias followed by "_Id".
                if (names.Contains(name))
                {
                    if (_select == SelectUnion.NotAll) projection.RemoveAll(p => string.Equals(p.Value, name, StringComparison.OrdinalIgnoreCase));
                    else name = right.Alias + "_" + c.Name;
                }
                // The name is recorded so later columns of the right table are checked against it
                // too.
                names.Add(name);
                projection.Add(new KeyValuePair<string, string>(right.Alias + "." + DbTable.Quote(c.Name), name));
            }
            query.Projection = projection;
            return query;
        }

        /// <summary>
        /// 合并条件的 SQL：Field(别名, 列名) 为该表的列（列名须是该表的列），其它值作为参数
        /// </summary>
        private sealed class UnionCondition
        {
            private readonly SqlQuery _query;
            private readonly List<TableSource> _tables;

            public UnionCondition(SqlQuery query, List<TableSource> tables)
            {
                _query = query;
                _tables = tables;
            }

            public string Predicate(Expression e)
            {
                e = SqlTranslator.StripConvert(e);
                switch (e.NodeType)
                {
                    // And and Or are translated recursively and each is wrapped in parentheses.
                    // For example, a && (b || c) becomes "(a AND (b OR c))".
                    case ExpressionType.AndAlso:
                        { var b = (BinaryExpression)e; return "(" + Predicate(b.Left) + " AND " + Predicate(b.Right) + ")"; }
                    case ExpressionType.OrElse:
                        { var b = (BinaryExpression)e; return "(" + Predicate(b.Left) + " OR " + Predicate(b.Right) + ")"; }
                    case ExpressionType.Equal: return Compare((BinaryExpression)e, "=");
                    case ExpressionType.NotEqual: return Compare((BinaryExpression)e, "<>");
                    case ExpressionType.LessThan: return Compare((BinaryExpression)e, "<");
                    case ExpressionType.LessThanOrEqual: return Compare((BinaryExpression)e, "<=");
                    case ExpressionType.GreaterThan: return Compare((BinaryExpression)e, ">");
                    case ExpressionType.GreaterThanOrEqual: return Compare((BinaryExpression)e, ">=");
                    // Any other node, such as a Not or a bare method call, cannot be translated
                    // and throws.
                    default: throw new NotSupportedException("合并条件中不支持的表达式：" + e);
                }
            }

            private string Compare(BinaryExpression b, string op)
            {
                var left = Operand(b.Left);
                var right = Operand(b.Right);
                // A null operand stands for a null value, which is only allowed with == or != and
                // becomes IS NULL or IS NOT NULL. If both sides are null, it throws.
                if (left == null || right == null)
                {
                    var column = left ?? right;
                    if (column == null || (op != "=" && op != "<>")) throw new NotSupportedException("合并条件中只能用 == 或 != 把列与 null 比较：" + b);
                    return column + (op == "=" ? " IS NULL" : " IS NOT NULL");
                }
                return left + " " + op + " " + right;
            }

            /// <summary>列的 SQL，或值的参数；值为 null 时返回 null</summary>
            private string Operand(Expression e)
            {
                e = SqlTranslator.StripConvert(e);
                // Field is recognized by its declaring type and name. Its arguments are evaluated,
                // so they may be variables or captured values instead of literals.
                if (e is MethodCallExpression mc && mc.Method.DeclaringType == typeof(UnionFields) && mc.Method.Name == nameof(UnionFields.Field))
                {
                    var alias = SqlTranslator.Evaluate(mc.Arguments[0]) as string;
                    var columnName = SqlTranslator.Evaluate(mc.Arguments[1]) as string;
                    // The caller-given table name is matched first, then the generated alias, both
                    // case-insensitively. An unknown alias throws.
                    var table = _tables.FirstOrDefault(t => string.Equals(t.Name, alias, StringComparison.OrdinalIgnoreCase))
                        ?? _tables.FirstOrDefault(t => string.Equals(t.Alias, alias, StringComparison.OrdinalIgnoreCase))
                        ?? throw new InvalidOperationException("合并条件中的别名 " + alias + " 不是合并的表。");
                    // The column must be one of the table's mapped columns. Its stored name is
                    // used in the SQL, whatever casing the caller wrote.
                    var column = table.Table.Columns.FirstOrDefault(c => string.Equals(c.Name, columnName, StringComparison.OrdinalIgnoreCase))
                        ?? throw new InvalidOperationException("表 " + table.Table.Name + " 没有列 " + columnName + "。");
                    return table.Alias + "." + DbTable.Quote(column.Name);
                }
                // Anything that is not a Field call is evaluated to a value and added as a
                // parameter. A null result is returned as null so Compare can produce IS NULL.
                var value = SqlTranslator.Evaluate(e);
                return value == null ? null : _query.Context.AddParameter(value);
            }
        }
    }
}
