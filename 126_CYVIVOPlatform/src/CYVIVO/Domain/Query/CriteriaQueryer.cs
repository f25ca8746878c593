/*
 * Turns a Criteria object into a parameterized entity query. The constructor copies each filled-in
 * criteria property into WHERE conditions and applies the criteria's ordering. ToList then runs
 * the query with the criteria's paging and casts the results. ApplyConditions reflects over the
 * criteria's managed properties, drops unset ones through IsUnset and finds the entity property
 * and column of the same name. Condition builds the SQL fragment, with values added to the query
 * context as parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Domain.Query;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 由查询条件对象（<see cref="Criteria"/>）生成的实体查询：ToList 按条件对象的分页、排序执行并给出总数
    /// </summary>
    public interface ICriteriaQueryer<T> : IEntityQueryer<T> where T : Entity
    {
        /// <summary>生成本查询的条件对象</summary>
        Criteria Criteria { get; }

        /// <summary>按条件对象的分页执行查询（TotalCount 为满足条件的总数）</summary>
        new EntityList<TOut> ToList<TOut>() where TOut : Entity;
    }

    /// <summary>
    /// 条件对象的属性按名称对应实体上映射到列的同名属性：
    /// 字符串按包含（LIKE）匹配，<see cref="DateRange"/> 按起止值（含）匹配，集合按 IN 匹配，其它按相等匹配。
    /// 未填的属性不参与：null、空字符串、空集合、不可为空的值类型的默认值（如 false、0）。
    /// 实体上没有同名的已映射属性的条件属性由调用者自己处理。
    /// </summary>
    internal class CriteriaQueryer<T> : EntityQueryer<T>, ICriteriaQueryer<T> where T : Entity
    {
        public CriteriaQueryer(IRepository repository, Criteria criteria) : base(repository)
        {
            this.Criteria = criteria;
            // A null criteria gives an unfiltered, unordered query, and ToList then runs without
            // paging.
            if (criteria == null) return;
            ApplyConditions(this.Query, criteria);
            // A null or empty order list leaves ordering untouched.
            if (criteria.OrderInfoList != null && criteria.OrderInfoList.Count > 0) this.OrderBy(criteria.OrderInfoList);
        }

        public Criteria Criteria { get; }

        public new EntityList<TOut> ToList<TOut>() where TOut : Entity
        {
            var paging = this.Criteria?.PagingInfo;
            // Passes the criteria's PagingInfo, or null when there is none; the loaded list
            // carries the TotalCount copied below.
            var loaded = this.ToList(paging, null);
            var list = new EntityList<TOut>();
            foreach (var e in loaded)
            {
                // Any result that is not a TOut aborts the whole call.
                if (e is TOut o) list.Add(o);
                else throw new InvalidCastException("查询结果 " + typeof(T).Name + " 不能转换为 " + typeof(TOut).Name + "。");
            }
            list.SetTotalCount(loaded.TotalCount);
            return list;
        }

        EntityList<TOut> ICriteriaQueryer<T>.ToList<TOut>() => this.ToList<TOut>();

        /// <summary>把条件对象中已填的属性加入查询的条件（参数化）</summary>
        internal static void ApplyConditions(SqlQuery query, Criteria criteria)
        {
            foreach (var p in ManagedPropertyRepository.GetProperties(criteria.GetType()))
            {
                // Skips properties declared on Criteria itself or its base types, keeping only
                // those declared by subclasses.
                if (p.DeclareType != null && p.DeclareType.IsAssignableFrom(typeof(Criteria))) continue;
                if (p is IListProperty || p is IRefEntityProperty) continue;
                object value;
                // A property whose getter throws is skipped rather than failing the query.
                try { value = criteria.GetProperty(p); }
                catch (Exception) { continue; }
                if (IsUnset(value, p.PropertyType)) continue;

                // Matched by name on T; a name with no entity property, or a list property, adds
                // no condition.
                var target = ManagedPropertyRepository.Find(typeof(T), p.Name);
                if (target == null || target is IListProperty) continue;
                string column;
                // A NotSupportedException from ColumnOf means the property has no usable column,
                // so it is skipped.
                try { column = query.Translator.ColumnOf(query.Main, target.Name); }
                catch (NotSupportedException) { continue; }

                var sql = Condition(query, column, value);
                if (sql != null) query.AddWhereSql(sql);
            }
        }

        /// <summary>
        /// Tests run in order: null, blank string, DateRange without bounds, empty sequence, so
        /// strings never reach the sequence case. Example: an int left at 0 or a bool at false is
        /// unset, while an int? set to 0 is kept and filters on = 0.
        /// </summary>
        private static bool IsUnset(object value, Type declared)
        {
            switch (value)
            {
                case null: return true;
                case string s: return string.IsNullOrWhiteSpace(s);
                case DateRange r: return r.BeginValue == null && r.EndValue == null;
                case IEnumerable e: return !e.Cast<object>().Any();
            }
            var t = value.GetType();
            // 不可为空的值类型：默认值视为未填
            if (t.IsValueType && declared != null && Nullable.GetUnderlyingType(declared) == null && declared.IsValueType)
                return value.Equals(Activator.CreateInstance(t));
            return false;
        }

        private static string Condition(SqlQuery query, string column, object value)
        {
            // Each value goes through ctx.AddParameter, whose returned placeholder is placed in
            // the fragment; a null result means nothing to add.
            var ctx = query.Context;
            switch (value)
            {
                case string s:
                    return column + " LIKE CONCAT('%', " + ctx.AddParameter(s.Trim()) + ", '%')";
                case DateRange r:
                    {
                        var parts = new List<string>();
                        if (r.BeginValue != null) parts.Add(column + " >= " + ctx.AddParameter(r.BeginValue.Value));
                        if (r.EndValue != null)
                        {
                            var end = r.EndValue.Value;
                            // 按日期比较时结束日包含当天
                            if (r.DateTimePart == DateTimePart.Date && end.TimeOfDay == TimeSpan.Zero) end = end.AddDays(1).AddSeconds(-1);
                            // Example: an end at midnight becomes 23:59:59 of the same day, while
                            // an end with a time part is used as it is.
                            parts.Add(column + " <= " + ctx.AddParameter(end));
                        }
                        return parts.Count == 0 ? null : string.Join(" AND ", parts);
                    }
                case IEnumerable e:
                    {
                        // Null items are dropped; a sequence of only nulls passes IsUnset but
                        // yields no condition here.
                        var values = e.Cast<object>().Where(x => x != null).ToList();
                        return values.Count == 0 ? null : column + " IN (" + string.Join(", ", values.Select(ctx.AddParameter)) + ")";
                    }
                default:
                    // Numbers, enums, bools, Guids and any other value compare with =.
                    return column + " = " + ctx.AddParameter(value);
            }
        }
    }
}
