/*
 * Reads projection queries back as entities. The selected columns are loaded into entity instances
 * by column alias, eager loading is applied, and the result carries a total count.
 * `SelectQueryer<T, TResult>.ToList` returns a `SelectedEntityList`. It holds the loaded entities
 * plus a deferred loader, so converting it to `List<TResult>`, or calling its `ToList`, runs the
 * projected query again and reads the projected values. `NameSingleMemberColumn` has to run before
 * entities are loaded, so that a single-member selection lands on the property of the same name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain.Query;

namespace CYVIVO.Domain
{
    public partial interface ISelectQueryer<TResult>
    {
        /// <summary>
        /// 把选择的列读入实体 <typeparamref name="TOut"/>（按列名对应属性，只有选择的列有值），
        /// 再按预加载选项加载引用实体与子列表
        /// </summary>
        EntityList<TOut> ToList<TOut>(PagingInfo pagingInfo, EagerLoadOptions eagerLoadOptions) where TOut : Entity;
    }

    public partial interface ISelectQueryer<T, TResult>
    {
        /// <summary>
        /// 只读出选择的列的主实体（其它属性为默认值），再按预加载选项加载引用实体与子列表
        /// </summary>
        EntityList<T> ToList(PagingInfo pagingInfo, EagerLoadOptions eagerLoadOptions);

        /// <summary>
        /// 读出主实体，只有选择的列有值：选择中的别名是列名（如 WORK_ORDER_NO_VIEW、Item_Id），按列名对应到属性；
        /// 要读出投影的行时用 ToList&lt;TOut&gt;()，或把结果当作 List&lt;TResult&gt; 使用
        /// </summary>
        new SelectedEntityList<T, TResult> ToList();
        new SelectedEntityList<T, TResult> ToList(PagingInfo pagingInfo);
        new T FirstOrDefault();

        /// <summary>分组后的条件（HAVING），可用聚合函数</summary>
        ISelectQueryer<T, TResult> Having(Expression<Func<T, bool>> predicate);
    }

    internal partial class SelectQueryer<TResult>
    {
        public EntityList<TOut> ToList<TOut>(PagingInfo pagingInfo, EagerLoadOptions eagerLoadOptions) where TOut : Entity
        {
            // The lone "Value" column is renamed first, because the entity loader matches columns
            // to properties by alias.
            NameSingleMemberColumn();
            var items = EntityLoader.LoadProjected<TOut>(_repository, _query, pagingInfo, null);
            // Eager loading works on the entities just read, so referenced entities and child
            // lists are loaded after the projected rows, not joined into them.
            EntityLoader.ApplyEagerLoad(items.Cast<Entity>().ToList(), eagerLoadOptions);
            var list = new EntityList<TOut>(items);
            // With paging, `TotalCount` is taken from `pagingInfo.TotalCount`. Without paging it
            // is the number of rows read, e.g. 37 rows give 37.
            if (!PagingInfo.IsNullOrEmpty(pagingInfo)) list.SetTotalCount(pagingInfo.TotalCount);
            else list.TotalCount = list.Count;
            return list;
        }

        /// <summary>
        /// 选择单个属性（p =&gt; p.Xxx）时，列以属性名为别名，读入实体时对应到同名属性
        /// </summary>
        protected void NameSingleMemberColumn()
        {
            var projection = _query.Projection;
            // Only a projection of exactly one column aliased "Value" (the fallback alias
            // `SetProjection` gives a non-object selector) that still has its lambda is renamed. A
            // null or multi-column projection, or one set through `Selection`, is left as is.
            if (projection == null || projection.Count != 1 || projection[0].Value != "Value" || _query.ProjectionLambda == null) return;
            // Conversions are stripped, so `p => (object)p.No` still counts as a member access,
            // and "Value" becomes "No". The projection list is changed in place, so any later SQL
            // from the same query uses the new alias too.
            if (SqlTranslator.StripConvert(_query.ProjectionLambda.Body) is MemberExpression member)
                projection[0] = new KeyValuePair<string, string>(projection[0].Key, member.Member.Name);
        }
    }

    internal partial class SelectQueryer<T, TResult>
    {
        public EntityList<T> ToList(PagingInfo pagingInfo, EagerLoadOptions eagerLoadOptions) => this.ToList<T>(pagingInfo, eagerLoadOptions);
        /// <summary>
        /// Null paging means the whole result is read and `TotalCount` equals the row count.
        /// </summary>
        public new SelectedEntityList<T, TResult> ToList() => this.ToList((PagingInfo)null);
        /// <summary>
        /// The entities are loaded now. The `TResult` values are loaded only when the list is
        /// converted, by running the same query again with the same paging.
        /// </summary>
        public new SelectedEntityList<T, TResult> ToList(PagingInfo pagingInfo)
            => new SelectedEntityList<T, TResult>(this.ToList<T>(pagingInfo, null), () => EntityLoader.LoadProjected<TResult>(_repository, _query, pagingInfo, null));
        /// <summary>
        /// The HAVING lambda has one parameter; `TablesByTypes` with no extra types binds it to the
        /// main table.
        /// </summary>
        public ISelectQueryer<T, TResult> Having(Expression<Func<T, bool>> predicate) { Queryer.Query.AddHaving(predicate, Queryer.Query.TablesByTypes()); return this; }
        /// <summary>
        /// The loader is asked for a single row; when no row comes back the result is null (the
        /// default for `T`).
        /// </summary>
        public new T FirstOrDefault() { NameSingleMemberColumn(); return EntityLoader.LoadProjected<T>(_repository, _query, null, 1).FirstOrDefault(); }
    }

    /// <summary>
    /// 投影查询读出的主实体列表；当作选择的值的列表（List&lt;TResult&gt;）使用时，再按投影读出这些值
    /// </summary>
    public class SelectedEntityList<T, TResult> : EntityList<T> where T : Entity
    {
        /// <summary>
        /// Deferred loader for the projected values. Each call runs the query again and nothing is
        /// cached.
        /// </summary>
        private readonly Func<List<TResult>> _values;

        internal SelectedEntityList(EntityList<T> entities, Func<List<TResult>> values) : base(entities)
        {
            _values = values;
            // The total count is copied from the source list explicitly, so paging totals survive
            // the wrapping.
            this.TotalCount = entities.TotalCount;
        }

        /// <summary>选择的值</summary>
        public new List<TResult> ToList() => _values();

        /// <summary>
        /// A null list converts to null without querying. Otherwise every conversion triggers a
        /// fresh load.
        /// </summary>
        public static implicit operator List<TResult>(SelectedEntityList<T, TResult> list) => list?._values();
    }

    /// <summary>
    /// 选择的值的列表上的计算
    /// </summary>
    public static class SelectedEntityListExtension
    {
        /// <summary>选择的数值之和</summary>
        public static decimal Sum<T>(this SelectedEntityList<T, decimal> list) where T : Entity => list.ToList().Sum();
    }
}
