/*
 * Lets raw SQL text act as an IQuery, and adds a property-based condition that is resolved only
 * when it is applied to an entity queryer. SQLServerQuery keeps its structural members empty and
 * renders just its SelectStatement. PropertyConstraint records a managed property, an operator and
 * a value without touching SQL. EntityQueryerConstraintExtension.Where later turns that record
 * into a column of the queryer's main table, parameterizes the value, and appends the result to
 * the query's WHERE SQL.
 */
using System.Collections.Generic;

namespace CYVIVO.Domain.Query
{
    /// <summary>
    /// 原生 SQL 查询（视图映射用）：SelectStatement 为查询语句，CountStatement 为计数语句；
    /// 作为视图来源时按 SelectStatement 生成子查询。
    /// </summary>
    public class SQLServerQuery : IQuery
    {
        /// <summary>查询语句</summary>
        public string SelectStatement { get; set; }

        /// <summary>计数语句</summary>
        public string CountStatement { get; set; }

        /// <summary>
        /// There is no main table, so MainTableWhereAppender.Append returns early for this query
        /// and adds no condition.
        /// </summary>
        public ITableSource MainTable => null;
        public IList<IOrderBy> OrderBy { get; } = new List<IOrderBy>();
        public IList<string> GroupBy { get; } = new List<string>();
        public IConstraint Where { get; set; }
        public ISource From { get; set; }
        public IList<IJoin> Joins { get; } = new List<IJoin>();
        public IQueryNode Selection { get; set; }

        /// <summary>生成 SQL：即查询语句（无参数）</summary>
        public string ToSql(out List<object> parameters)
        {
            // The output is always SelectStatement alone, with an empty parameter list.
            parameters = new List<object>();
            return this.SelectStatement;
        }

        public override string ToString() => this.SelectStatement;
    }

    /// <summary>
    /// 按托管属性名给出的条件：加到查询时映射为主表上同名属性的列
    /// </summary>
    public sealed class PropertyConstraint : IConstraint
    {
        /// <summary>
        /// Stores the property, operator and value unchanged. Nothing is validated or translated
        /// until Where applies the constraint.
        /// </summary>
        public PropertyConstraint(CYVIVO.ManagedProperty.IManagedProperty property, string op, object value)
        {
            this.Property = property;
            this.Operator = op;
            this.Value = value;
        }

        public CYVIVO.ManagedProperty.IManagedProperty Property { get; }
        public string Operator { get; }
        public object Value { get; }
    }

    /// <summary>
    /// 托管属性上的比较条件
    /// </summary>
    public static class ManagedPropertyConstraintExtension
    {
        public static IConstraint NotEqual(this CYVIVO.ManagedProperty.IManagedProperty property, object value)
        {
            return new PropertyConstraint(property, "<>", value);
        }
    }

    /// <summary>
    /// 查询器加入按属性给出的条件（参数化）
    /// </summary>
    public static class EntityQueryerConstraintExtension
    {
        public static IEntityQueryer<T> Where<T>(this IEntityQueryer<T> queryer, IConstraint constraint) where T : Entity
        {
            // Only a PropertyConstraint applied to an EntityQueryer<T> is accepted. Any other
            // pair, including a null constraint, throws NotSupportedException.
            var pc = constraint as PropertyConstraint;
            var q = queryer as EntityQueryer<T>;
            if (pc == null || q == null)
                throw new System.NotSupportedException("不支持的查询条件：" + constraint?.GetType().Name);
            // The property is matched by name on the query's main table, so a property of a joined
            // table cannot be targeted here.
            var column = q.Query.Translator.ColumnOf(q.Query.Main, pc.Property.Name);
            string sql;
            // A null value becomes IS NOT NULL for "<>" and IS NULL for every other operator. A
            // non-null "<>" also matches NULL columns, because in SQL NULL <> 2 is not true. For
            // example, NotEqual(2) becomes "(col IS NULL OR col <> p)".
            if (pc.Value == null)
                sql = column + (pc.Operator == "<>" ? " IS NOT NULL" : " IS NULL");
            else if (pc.Operator == "<>")
                sql = "(" + column + " IS NULL OR " + column + " <> " + q.Query.Context.AddParameter(pc.Value) + ")";
            else
                sql = column + " " + pc.Operator + " " + q.Query.Context.AddParameter(pc.Value);
            // The condition is added to what the query already has, not put in its place.
            q.Query.AddWhereSql(sql);
            return queryer;
        }
    }
}
