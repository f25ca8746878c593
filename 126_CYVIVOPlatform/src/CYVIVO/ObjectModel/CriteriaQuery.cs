/*
 * Builds an advanced query as a list of per-property conditions and turns it into a LINQ predicate
 * over an entity type. CriteriaQuery holds at most one CriteriaItem per property name, and when a
 * value is set through the indexer it picks a default operator from the value's runtime type.
 * Criteria copies those items into a CriteriaItemCollection. Its ToExpression<T> resolves each
 * name to a property of T and joins the resulting comparisons with AndAlso. CriteriaQueryExtension
 * applies that predicate to an IEntityQueryer<T> and leaves the query unchanged when no usable
 * condition remains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using CYVIVO.Domain;

namespace CYVIVO.ObjectModel
{
    /// <summary>
    /// 高级查询的提供者：实体上标 [CriteriaQuery(typeof(提供者))] 时，高级查询由它给出列表。
    /// </summary>
    public interface ICriteriaQueryProvider
    {
        /// <summary>按高级查询条件取实体列表</summary>
        EntityList GetList(CriteriaQuery query);
    }

    /// <summary>
    /// 高级查询：按属性名填写的条件值，加上要查询的实体类型、分页与排序。
    /// 值为 null 的属性不参与查询；<see cref="Criteria"/> 由各条件值生成。
    /// </summary>
    [Serializable]
    public class CriteriaQuery
    {
        /// <summary>
        /// Conditions in the order they were set; resetting a property's condition moves it to the
        /// end, because SetCriteria removes the old item before adding the new one.
        /// </summary>
        private readonly List<CriteriaItem> _items = new List<CriteriaItem>();

        public CriteriaQuery() { }

        public CriteriaQuery(Type entityType) { this.EntityType = entityType; }

        /// <summary>要查询的实体类型</summary>
        public Type EntityType { get; set; }

        /// <summary>分页信息（为空时不分页）</summary>
        public PagingInfo PagingInfo { get; set; }

        /// <summary>排序</summary>
        public List<OrderInfo> OrderInfoList { get; set; } = new List<OrderInfo>();

        /// <summary>
        /// 按属性名读写条件值；设为 null 即去掉该属性的条件。
        /// 比较方式按值决定：字符串为包含，集合为 In，<see cref="DateRange"/> 为区间，其它为相等。
        /// </summary>
        public object this[string propertyName]
        {
            get { return this.Find(propertyName)?.Value; }
            set
            {
                if (value == null) { this.Remove(propertyName); return; }
                this.SetCriteria(propertyName, DefaultOperator(value), value);
            }
        }

        /// <summary>以指定的比较方式设置某属性的条件（值为 null 时去掉该条件）</summary>
        public void SetCriteria(string propertyName, BinaryOp op, object value)
        {
            // An empty name is rejected with ArgumentNullException, the same exception as for a
            // null name.
            if (string.IsNullOrEmpty(propertyName)) throw new ArgumentNullException(nameof(propertyName));
            // Removing first keeps the rule of one item per name; names compare ordinally, so
            // "Name" and "name" are separate conditions.
            this.Remove(propertyName);
            if (value != null) _items.Add(new CriteriaItem(propertyName, op, value));
        }

        /// <summary>去掉某属性的条件</summary>
        public bool Remove(string propertyName)
        {
            return _items.RemoveAll(i => string.Equals(i.PropertyName, propertyName, StringComparison.Ordinal)) > 0;
        }

        /// <summary>有条件值的属性名</summary>
        public IEnumerable<string> PropertyNames { get { return _items.Select(i => i.PropertyName).ToList(); } }

        /// <summary>当前全部条件（And 连接）</summary>
        public CriteriaItemCollection Criteria { get { return new CriteriaItemCollection(_items); } }

        private CriteriaItem Find(string propertyName)
        {
            return _items.FirstOrDefault(i => string.Equals(i.PropertyName, propertyName, StringComparison.Ordinal));
        }

        /// <summary>
        /// Order matters: string is itself IEnumerable, so it must be tested before the collection
        /// check. For example, "ab" gives Contains, a list {1, 2} gives In and 5 gives Equal. A
        /// DateRange gets Equal, but BuildCondition handles a range by its value type, not by its
        /// operator.
        /// </summary>
        private static BinaryOp DefaultOperator(object value)
        {
            if (value is string) return BinaryOp.Contains;
            if (value is DateRange) return BinaryOp.Equal;
            if (value is IEnumerable) return BinaryOp.In;
            return BinaryOp.Equal;
        }
    }

    /// <summary>
    /// 高级查询中一个属性的条件
    /// </summary>
    [Serializable]
    public class CriteriaItem
    {
        public CriteriaItem(string propertyName, BinaryOp op, object value)
        {
            this.PropertyName = propertyName;
            this.Operator = op;
            this.Value = value;
        }

        public string PropertyName { get; private set; }
        public BinaryOp Operator { get; private set; }
        public object Value { get; private set; }

        public override string ToString() { return this.PropertyName + " " + this.Operator + " " + this.Value; }
    }

    /// <summary>
    /// 高级查询的条件集合（And 连接），可转为实体类型上的谓词表达式。
    /// </summary>
    [Serializable]
    public class CriteriaItemCollection : IEnumerable<CriteriaItem>
    {
        private readonly List<CriteriaItem> _items;

        public CriteriaItemCollection(IEnumerable<CriteriaItem> items)
        {
            // Copies the items, so later changes to the CriteriaQuery do not reach this
            // collection; a null argument gives an empty collection.
            _items = items == null ? new List<CriteriaItem>() : items.ToList();
        }

        public int Count { get { return _items.Count; } }

        public IEnumerator<CriteriaItem> GetEnumerator() { return _items.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return _items.GetEnumerator(); }

        /// <summary>
        /// 转为 T 上的谓词：每个条件按属性名找 T 的公共属性（找不到的条件略过），全部 And 连接；
        /// 没有可用条件时为 null。
        /// </summary>
        public Expression<Func<T, bool>> ToExpression<T>()
        {
            // Example: Name Contains "a" and Age Equal 3 become p => p.Name.Contains("a") && p.Age
            // == 3.
            var p = Expression.Parameter(typeof(T), "p");
            Expression body = null;
            foreach (var item in _items)
            {
                var prop = EntityReflection.FindProperty(typeof(T), item.PropertyName);
                // A condition that names no readable property of T is dropped without an error.
                if (prop == null || !prop.CanRead) continue;
                var cond = BuildCondition(Expression.Property(p, prop), item);
                // A null condition, from empty text or from a range with no bounds, is skipped as
                // well.
                if (cond == null) continue;
                body = body == null ? cond : Expression.AndAlso(body, cond);
            }
            // Returns null instead of an always-true lambda, so callers can leave the query
            // untouched.
            return body == null ? null : Expression.Lambda<Func<T, bool>>(body, p);
        }

        private static Expression BuildCondition(MemberExpression member, CriteriaItem item)
        {
            var type = member.Type;
            var value = item.Value;

            // A DateRange is handled before the operator switch, so its operator is ignored.
            var range = value as DateRange;
            if (range != null)
            {
                Expression result = null;
                if (range.BeginValue.HasValue)
                    result = Expression.GreaterThanOrEqual(member, Constant(range.BeginValue.Value, type));
                if (range.EndValue.HasValue)
                {
                    // Example: when only the date part is compared, an end at midnight of day D
                    // becomes member < D+1, which covers the whole of day D; an end with a time of
                    // day uses member <= end.
                    var end = range.EndValue.Value;
                    // 只比较日期时，结束日当天整日都在区间内
                    Expression c = range.DateTimePart == DateTimePart.Date && end.TimeOfDay == TimeSpan.Zero
                        ? (Expression)Expression.LessThan(member, Constant(end.AddDays(1), type))
                        : Expression.LessThanOrEqual(member, Constant(end, type));
                    result = result == null ? c : Expression.AndAlso(result, c);
                }
                // With neither bound set, the result is null and the condition is dropped.
                return result;
            }

            switch (item.Operator)
            {
                case BinaryOp.Contains:
                case BinaryOp.StartsWith:
                case BinaryOp.EndsWith:
                    // Text operators on a property that is not a string fall back to equality with
                    // the converted value.
                    if (type != typeof(string))
                        return Expression.Equal(member, Constant(value, type));
                    var text = Convert.ToString(value);
                    if (string.IsNullOrEmpty(text)) return null;
                    // The operator's enum name selects the string method of the same name that
                    // takes one string, so Contains maps to string.Contains(string).
                    var method = typeof(string).GetMethod(item.Operator.ToString(), new[] { typeof(string) });
                    return Expression.Call(member, method, Expression.Constant(text, typeof(string)));
                case BinaryOp.In:
                case BinaryOp.NotIn:
                    {
                        // A string or a single value becomes a one-element list, so In with "x"
                        // acts as equality with "x".
                        var values = value is string || !(value is IEnumerable) ? new object[] { value } : ((IEnumerable)value).Cast<object>();
                        // Each value goes through ConvertTo into a List of the property's type, so
                        // that Enumerable.Contains<T> binds to that same type.
                        var listType = typeof(List<>).MakeGenericType(type);
                        var list = (IList)Activator.CreateInstance(listType);
                        foreach (var v in values) list.Add(EntityReflection.ConvertTo(v, type));
                        // The first two-parameter Contains overload on Enumerable is the one
                        // without a comparer.
                        var contains = typeof(Enumerable).GetMethods()
                            .First(m => m.Name == "Contains" && m.GetParameters().Length == 2)
                            .MakeGenericMethod(type);
                        Expression call = Expression.Call(contains, Expression.Constant(list, listType), member);
                        // NotIn is the negation of the same Contains call.
                        return item.Operator == BinaryOp.In ? call : Expression.Not(call);
                    }
                case BinaryOp.NotEqual: return Expression.NotEqual(member, Constant(value, type));
                case BinaryOp.Greater: return Expression.GreaterThan(member, Constant(value, type));
                case BinaryOp.GreaterEqual: return Expression.GreaterThanOrEqual(member, Constant(value, type));
                case BinaryOp.Less: return Expression.LessThan(member, Constant(value, type));
                case BinaryOp.LessEqual: return Expression.LessThanOrEqual(member, Constant(value, type));
                // Equal and any operator not listed above produce equality.
                default: return Expression.Equal(member, Constant(value, type));
            }
        }

        private static ConstantExpression Constant(object value, Type type)
        {
            // Giving the constant the member's type keeps both sides of every comparison the same
            // type, which Expression.Equal and the other binary factories require.
            return Expression.Constant(EntityReflection.ConvertTo(value, type), type);
        }
    }
}

namespace CYVIVO.ObjectModel
{
    using CYVIVO.Domain;

    // 放在 CYVIVO.ObjectModel（用 CriteriaQuery 的文件都引用它）而不放在根命名空间 CYVIVO：
    // 在 CYVIVO.* 中，根命名空间的扩展方法先于 using System.Linq 被查找，名为 Where 的扩展放在那里
    // 会把 List<T>.Where(lambda) 等调用错绑到这里。
    /// <summary>
    /// 以高级查询条件过滤实体查询
    /// </summary>
    public static class CriteriaQueryExtension
    {
        /// <summary>加上高级查询的全部条件（为空或没有可用条件时不改查询）</summary>
        public static IEntityQueryer<T> Where<T>(this IEntityQueryer<T> queryer, CriteriaItemCollection criteria) where T : Entity
        {
            // A null collection, or one with no usable condition, returns the queryer unchanged.
            if (criteria == null) return queryer;
            var predicate = criteria.ToExpression<T>();
            return predicate == null ? queryer : queryer.Where(predicate);
        }
    }
}
