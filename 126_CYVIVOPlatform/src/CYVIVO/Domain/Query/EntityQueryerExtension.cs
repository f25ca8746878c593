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
            if (query == null) throw new ArgumentNullException(nameof(query));
            var result = new EntityList<TEntity>();
            foreach (var batch in Batches(keys, size))
            {
                var items = query(batch);
                if (items != null) result.AddRange(items);
            }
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
            var sql = (queryer as EntityQueryer<T>)?.Query;
            var result = new EntityList<T>();
            foreach (var batch in Batches(keys, size))
            {
                var mark = sql?.Wheres.Count ?? 0;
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
        public static EntityList<T> ToList<T>(IEntityQueryer<T> queryer, PagingInfo pagingInfo, EagerLoadOptions eagerLoadOptions) where T : Entity
            => queryer.ToList(pagingInfo, eagerLoadOptions);

        internal static IEnumerable<List<TKey>> Batches<TKey>(IEnumerable<TKey> keys, int size)
        {
            if (keys == null) yield break;
            if (size <= 0) size = DefaultBatchSize;
            var list = keys.Distinct().ToList();
            for (int i = 0; i < list.Count; i += size) yield return list.Skip(i).Take(size).ToList();
        }
    }

    /// <summary>预加载选项以命名参数 eager: 给出的 ToList / FirstOrDefault</summary>
    public static class EntityQueryerEagerArgument
    {
        public static EntityList<T> ToList<T>(this IEntityQueryer<T> queryer, PagingInfo pagingInfo = null, EagerLoadOptions eager = null) where T : Entity
            => queryer.ToList(pagingInfo, eager);

        public static T FirstOrDefault<T>(this IEntityQueryer<T> queryer, EagerLoadOptions eager = null) where T : Entity
            => queryer.FirstOrDefault(eager);
    }

    /// <summary>预加载选项以命名参数 eagerLoad: 给出的 ToList / FirstOrDefault</summary>
    public static class EntityQueryerEagerLoadArgument
    {
        public static EntityList<T> ToList<T>(this IEntityQueryer<T> queryer, PagingInfo pagingInfo = null, EagerLoadOptions eagerLoad = null) where T : Entity
            => queryer.ToList(pagingInfo, eagerLoad);

        public static T FirstOrDefault<T>(this IEntityQueryer<T> queryer, EagerLoadOptions eagerLoad = null) where T : Entity
            => queryer.FirstOrDefault(eagerLoad);
    }

    /// <summary>预加载选项以命名参数 elo: 给出的 ToList / FirstOrDefault</summary>
    public static class EntityQueryerEloArgument
    {
        public static EntityList<T> ToList<T>(this IEntityQueryer<T> queryer, PagingInfo pagingInfo = null, EagerLoadOptions elo = null) where T : Entity
            => queryer.ToList(pagingInfo, elo);

        public static T FirstOrDefault<T>(this IEntityQueryer<T> queryer, EagerLoadOptions elo = null) where T : Entity
            => queryer.FirstOrDefault(elo);
    }

    /// <summary>预加载选项以命名参数 eagerLoading: 给出的 ToList / FirstOrDefault</summary>
    public static class EntityQueryerEagerLoadingArgument
    {
        public static EntityList<T> ToList<T>(this IEntityQueryer<T> queryer, PagingInfo pagingInfo = null, EagerLoadOptions eagerLoading = null) where T : Entity
            => queryer.ToList(pagingInfo, eagerLoading);

        public static T FirstOrDefault<T>(this IEntityQueryer<T> queryer, EagerLoadOptions eagerLoading = null) where T : Entity
            => queryer.FirstOrDefault(eagerLoading);
    }

    /// <summary>预加载选项以命名参数 loadOption: 给出的 ToList / FirstOrDefault</summary>
    public static class EntityQueryerLoadOptionArgument
    {
        public static EntityList<T> ToList<T>(this IEntityQueryer<T> queryer, PagingInfo pagingInfo = null, EagerLoadOptions loadOption = null) where T : Entity
            => queryer.ToList(pagingInfo, loadOption);

        public static T FirstOrDefault<T>(this IEntityQueryer<T> queryer, EagerLoadOptions loadOption = null) where T : Entity
            => queryer.FirstOrDefault(loadOption);
    }

    /// <summary>预加载选项以命名参数 loadOptions: 给出的 ToList / FirstOrDefault</summary>
    public static class EntityQueryerLoadOptionsArgument
    {
        public static EntityList<T> ToList<T>(this IEntityQueryer<T> queryer, PagingInfo pagingInfo = null, EagerLoadOptions loadOptions = null) where T : Entity
            => queryer.ToList(pagingInfo, loadOptions);

        public static T FirstOrDefault<T>(this IEntityQueryer<T> queryer, EagerLoadOptions loadOptions = null) where T : Entity
            => queryer.FirstOrDefault(loadOptions);
    }

    /// <summary>预加载选项以命名参数 options: 给出的 ToList / FirstOrDefault</summary>
    public static class EntityQueryerOptionsArgument
    {
        public static EntityList<T> ToList<T>(this IEntityQueryer<T> queryer, PagingInfo pagingInfo = null, EagerLoadOptions options = null) where T : Entity
            => queryer.ToList(pagingInfo, options);

        public static T FirstOrDefault<T>(this IEntityQueryer<T> queryer, EagerLoadOptions options = null) where T : Entity
            => queryer.FirstOrDefault(options);
    }

    /// <summary>预加载选项以命名参数 eagerLoadSettings: 给出的 ToList / FirstOrDefault</summary>
    public static class EntityQueryerEagerLoadSettingsArgument
    {
        public static EntityList<T> ToList<T>(this IEntityQueryer<T> queryer, PagingInfo pagingInfo = null, EagerLoadOptions eagerLoadSettings = null) where T : Entity
            => queryer.ToList(pagingInfo, eagerLoadSettings);

        public static T FirstOrDefault<T>(this IEntityQueryer<T> queryer, EagerLoadOptions eagerLoadSettings = null) where T : Entity
            => queryer.FirstOrDefault(eagerLoadSettings);
    }
}
