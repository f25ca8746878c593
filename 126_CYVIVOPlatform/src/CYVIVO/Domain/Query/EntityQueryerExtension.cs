/*
 * Runs entity queries in batches over a set of keys, wraps ToList and Count as static calls, and
 * accepts eager-load options under many parameter names. Batches removes duplicate keys and cuts
 * them into lists of at most the batch size. Each SplitContains calls the caller's delegate once
 * per batch and appends the non-null results into one list. The extension form also records the
 * queryer's where-condition count before each batch and trims it back afterwards, so one queryer
 * object can be reused for every batch. Pick settles which eager-load option wins when several are
 * given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain.Query;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 实体查询的扩展：分批 IN 查询、静态调用的 ToList
    /// </summary>
    public static class EntityQueryerExtension
    {
        /// <summary>默认每批的数量</summary>
        public const int DefaultBatchSize = 1000;

        /// <summary>
        /// 按批（每批不超过 size 个，去重）执行查询并合并实体列表
        /// </summary>
        public static EntityList<TEntity> SplitContains<TEntity, TKey>(IEnumerable<TKey> keys, Func<IEnumerable<TKey>, EntityList<TEntity>> query, int size = DefaultBatchSize)
            where TEntity : Entity
        {
            // A null delegate throws before any key is read; a null key sequence gives an empty
            // list, because Batches then yields no batches.
            if (query == null) throw new ArgumentNullException(nameof(query));
            var result = new EntityList<TEntity>();
            foreach (var batch in Batches(keys, size))
            {
                var items = query(batch);
                if (items != null) result.AddRange(items);
            }
            // TotalCount is the merged row count. For example, 2500 distinct keys with size 1000
            // give three calls, and TotalCount is the sum of their rows.
            result.TotalCount = result.Count;
            return result;
        }

        /// <summary>
        /// 按批执行查询并合并实体列表。查询可以复用同一个查询对象：每批加入的条件在该批执行后去掉。
        /// </summary>
        public static EntityList<T> SplitContains<T, TKey>(this IEntityQueryer<T> queryer, IEnumerable<TKey> keys, Func<List<TKey>, EntityList<T>> query, int size = DefaultBatchSize)
            where T : Entity
        {
            if (query == null) throw new ArgumentNullException(nameof(query));
            // The query is null when the queryer is not an EntityQueryer<T>; then no conditions
            // are trimmed and whatever the delegate adds stays on the queryer.
            var sql = (queryer as EntityQueryer<T>)?.Query;
            var result = new EntityList<T>();
            foreach (var batch in Batches(keys, size))
            {
                // The mark is taken afresh for each batch, so every batch starts from the same set
                // of conditions.
                var mark = sql?.Wheres.Count ?? 0;
                // The trim is in finally, so the queryer is restored even when the delegate
                // throws. It removes from the end, which assumes the delegate only appended
                // conditions.
                try
                {
                    var items = query(batch);
                    if (items != null) result.AddRange(items);
                }
                finally
                {
                    while (sql != null && sql.Wheres.Count > mark) sql.Wheres.RemoveAt(sql.Wheres.Count - 1);
                }
            }
            result.TotalCount = result.Count;
            return result;
        }

        /// <summary>查询实体（分页、预加载）</summary>
        public static EntityList<T> ToList<T>(IEntityQueryer<T> queryer, PagingInfo pagingInfo = null, EagerLoadOptions eagerLoadOptions = null) where T : Entity
            => queryer.ToList(pagingInfo, eagerLoadOptions);

        /// <summary>查询的行数</summary>
        public static int Count<T>(IEntityQueryer<T> queryer) where T : Entity => queryer.Count();

        /// <summary>
        /// Lazy iterator: nothing is read until the caller enumerates. For keys {1,2,2,3} and size
        /// 2 it yields [1,2] and then [3].
        /// </summary>
        internal static IEnumerable<List<TKey>> Batches<TKey>(IEnumerable<TKey> keys, int size)
        {
            if (keys == null) yield break;
            // A size of zero or less falls back to 1000 rather than failing or looping forever.
            if (size <= 0) size = DefaultBatchSize;
            // Distinct uses the key type's default equality, so keys that compare equal are sent
            // only once.
            var list = keys.Distinct().ToList();
            // Each batch is a new list, so the delegate may keep or change it without affecting
            // later batches.
            for (int i = 0; i < list.Count; i += size) yield return list.Skip(i).Take(size).ToList();
        }
    }

    /// <summary>
    /// 预加载选项以命名参数给出的 ToList / FirstOrDefault。调用方用的参数名各不相同（eager:、elo:、loadOptions: 等），
    /// 都是同一个方法的可选参数，所以按位置给出预加载选项时也只有一个重载可选（不会二义）；给出多个时用第一个非空的。
    /// </summary>
    public static class EntityQueryerEagerArgument
    {
        /// <summary>
        /// The array order sets the priority: the first non-null option wins, and the getter is
        /// called only when all options are null. With no getter the result is null, meaning no
        /// eager loading.
        /// </summary>
        private static EagerLoadOptions Pick(EagerLoadOptions[] options, Func<EagerLoadOptions> getter)
        {
            foreach (var o in options) if (o != null) return o;
            return getter?.Invoke();
        }

        /// <summary>
        /// A pagingInfo argument takes precedence over info. Every option parameter is optional, so
        /// one named argument such as elo: selects this overload. If eager and elo are both given,
        /// eager wins because it comes first in the array.
        /// </summary>
        public static EntityList<T> ToList<T>(this IEntityQueryer<T> queryer, PagingInfo pagingInfo = null,
            EagerLoadOptions eager = null, EagerLoadOptions eagerLoad = null, EagerLoadOptions elo = null, EagerLoadOptions eagerLoading = null, EagerLoadOptions loadOption = null, EagerLoadOptions loadOptions = null, EagerLoadOptions options = null, EagerLoadOptions eagerLoadSettings = null, EagerLoadOptions imports = null, EagerLoadOptions queryProperty = null, EagerLoadOptions includeOptions = null, EagerLoadOptions eagerLoadOptions = null,
            Func<EagerLoadOptions> loadOptionsGetter = null, EagerLoadOptions eLoadOpition = null, EagerLoadOptions ep = null, EagerLoadOptions property = null, PagingInfo info = null) where T : Entity
            => queryer.ToList(pagingInfo ?? info, Pick(new[] { eager, eagerLoad, elo, eagerLoading, loadOption, loadOptions, options, eagerLoadSettings, imports, queryProperty, includeOptions, eagerLoadOptions, eLoadOpition, ep, property }, loadOptionsGetter));

        /// <summary>
        /// Same option resolution as ToList, without paging. The getter is not invoked when any
        /// listed option is set.
        /// </summary>
        public static T FirstOrDefault<T>(this IEntityQueryer<T> queryer,
            EagerLoadOptions eager = null, EagerLoadOptions eagerLoad = null, EagerLoadOptions elo = null, EagerLoadOptions eagerLoading = null, EagerLoadOptions loadOption = null, EagerLoadOptions loadOptions = null, EagerLoadOptions options = null, EagerLoadOptions eagerLoadSettings = null, EagerLoadOptions imports = null, EagerLoadOptions queryProperty = null, EagerLoadOptions includeOptions = null, EagerLoadOptions eagerLoadOptions = null,
            Func<EagerLoadOptions> loadOptionsGetter = null) where T : Entity
            => queryer.FirstOrDefault(Pick(new[] { eager, eagerLoad, elo, eagerLoading, loadOption, loadOptions, options, eagerLoadSettings, imports, queryProperty, includeOptions, eagerLoadOptions }, loadOptionsGetter));

        /// <summary>
        /// 投影查询以命名参数给出预加载选项：只读出选择的列的主实体，再按选项加载引用实体与子列表（见 ISelectQueryer&lt;T, TResult&gt;.ToList(PagingInfo, EagerLoadOptions)）
        /// </summary>
        public static EntityList<T> ToList<T, TResult>(this ISelectQueryer<T, TResult> queryer, PagingInfo pagingInfo = null,
            EagerLoadOptions eager = null, EagerLoadOptions eagerLoad = null, EagerLoadOptions elo = null, EagerLoadOptions eagerLoading = null, EagerLoadOptions loadOption = null, EagerLoadOptions loadOptions = null, EagerLoadOptions options = null, EagerLoadOptions eagerLoadSettings = null, EagerLoadOptions imports = null, EagerLoadOptions queryProperty = null, EagerLoadOptions includeOptions = null, EagerLoadOptions eagerLoadOptions = null,
            Func<EagerLoadOptions> loadOptionsGetter = null) where T : Entity
            => queryer.ToList(pagingInfo, Pick(new[] { eager, eagerLoad, elo, eagerLoading, loadOption, loadOptions, options, eagerLoadSettings, imports, queryProperty, includeOptions, eagerLoadOptions }, loadOptionsGetter));

        /// <summary>预加载选项由委托在一个新的选项上设置（如 eager: e =&gt; e.LoadWithViewProperty()）</summary>
        public static EntityList<T> ToList<T>(this IEntityQueryer<T> queryer, Func<EagerLoadOptions, EagerLoadOptions> eager, PagingInfo pagingInfo = null) where T : Entity
            => queryer.ToList(pagingInfo, eager?.Invoke(new EagerLoadOptions()));

        /// <summary>预加载选项由委托在一个新的选项上设置（如 eager: e =&gt; e.LoadWithViewProperty()）</summary>
        public static T FirstOrDefault<T>(this IEntityQueryer<T> queryer, Func<EagerLoadOptions, EagerLoadOptions> eager) where T : Entity
            => queryer.FirstOrDefault(eager?.Invoke(new EagerLoadOptions()));

        /// <summary>满足条件（可为空）的第一个实体，使用给出的预加载选项</summary>
        public static T FirstOrDefault<T>(this IEntityQueryer<T> queryer, System.Linq.Expressions.Expression<Func<T, bool>> predicate, EagerLoadOptions eagerLoadOptions) where T : Entity
            => (predicate == null ? queryer : queryer.Where(predicate)).FirstOrDefault(eagerLoadOptions);

        /// <summary>满足条件（可为空）的第一个实体，并一并加载给出的引用属性</summary>
        public static T FirstOrDefault<T>(this IEntityQueryer<T> queryer, System.Linq.Expressions.Expression<Func<T, bool>> predicate, params System.Linq.Expressions.Expression<Func<T, object>>[] loadWith) where T : Entity
        {
            // A fresh options object is built for each call, so the loaded properties do not carry
            // over between calls.
            var options = new EagerLoadOptions();
            // A null loadWith array is treated as empty, giving a plain FirstOrDefault with no
            // extra loads.
            foreach (var property in loadWith ?? new System.Linq.Expressions.Expression<Func<T, object>>[0])
            {
                // Each lambda is reduced to a property name, which is then looked up among the
                // entity type's managed properties.
                var name = CYVIVO.MetaModel.EntityMetaTyping.NameOf(property);
                // An unknown property name throws ArgumentException before any query runs.
                options.LoadWith(CYVIVO.ManagedProperty.ManagedPropertyRepository.Find(typeof(T), name)
                    ?? throw new ArgumentException("实体 " + typeof(T).FullName + " 没有托管属性 " + name));
            }
            // A null predicate leaves the queryer's conditions unchanged.
            return (predicate == null ? queryer : queryer.Where(predicate)).FirstOrDefault(options);
        }
    }
}
