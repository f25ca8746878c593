/*
 * Runs a query or action over a large key set in batches. Every entry point goes through Split,
 * which lazily yields lists of at most size items. SplitContains first removes duplicate keys,
 * then appends each batch's results in order; SplitDataExecute keeps duplicates. The
 * IEnumerable-typed overloads wrap the query in a List-typed lambda and delegate to the List
 * overloads. Those carry OverloadResolutionPriority(1), so the compiler prefers them when a lambda
 * fits both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO
{
    /// <summary>
    /// 大批量数据的分批处理：数据库的 IN 条件有长度限制，按批执行后合并结果
    /// </summary>
    public static partial class DataProcessEx
    {
        /// <summary>
        /// 默认每批的数量
        /// </summary>
        public const int DefaultBatchSize = 1000;

        /// <summary>
        /// 把数据分成每批不超过 <paramref name="size"/> 个（去掉重复项），逐批执行查询并合并结果
        /// </summary>
        [System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        public static List<TResult> SplitContains<TResult, TKey>(this IEnumerable<TKey> keys, Func<List<TKey>, IEnumerable<TResult>> query, int size = DefaultBatchSize)
        {
            if (query == null) throw new ArgumentNullException(nameof(query));
            var result = new List<TResult>();
            // Null keys give no batches, so the query is never called and the result is empty.
            // Example: 2,500 distinct keys at size 1,000 give batches of 1,000, 1,000 and 500.
            foreach (var batch in Split(keys?.Distinct(), size))
            {
                var items = query(batch);
                // A null result from a batch is skipped instead of failing the merge.
                if (items != null) result.AddRange(items);
            }
            return result;
        }

        /// <summary>
        /// 把数据分成每批不超过 <paramref name="size"/> 个（去掉重复项），逐批查询实体并合并为一个实体列表
        /// </summary>
        [System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        public static EntityList<TEntity> SplitContains<TEntity, TKey>(this IEnumerable<TKey> keys, Func<List<TKey>, EntityList<TEntity>> query, int size = DefaultBatchSize)
            where TEntity : Entity
        {
            if (query == null) throw new ArgumentNullException(nameof(query));
            var result = new EntityList<TEntity>();
            foreach (var batch in Split(keys?.Distinct(), size))
            {
                var items = query(batch);
                // Results are appended to one new entity list in batch order.
                if (items != null) result.AddRange(items);
            }
            return result;
        }

        /// <summary>
        /// 同上，查询的参数声明为 IEnumerable&lt;TKey&gt;（如 delegate (IEnumerable&lt;double&gt; ids) { ... }）
        /// </summary>
        public static List<TResult> SplitContains<TResult, TKey>(this IEnumerable<TKey> keys, Func<IEnumerable<TKey>, IEnumerable<TResult>> query, int size = DefaultBatchSize)
        {
            if (query == null) throw new ArgumentNullException(nameof(query));
            // The explicitly typed List<TKey> lambda binds to the List overload, so this call does
            // not come back into this overload.
            return keys.SplitContains<TResult, TKey>((List<TKey> batch) => query(batch), size);
        }

        /// <summary>
        /// 同上，查询的参数声明为 IEnumerable&lt;TKey&gt;，结果合并为一个实体列表
        /// </summary>
        public static EntityList<TEntity> SplitContains<TEntity, TKey>(this IEnumerable<TKey> keys, Func<IEnumerable<TKey>, EntityList<TEntity>> query, int size = DefaultBatchSize)
            where TEntity : Entity
        {
            if (query == null) throw new ArgumentNullException(nameof(query));
            return keys.SplitContains<TEntity, TKey>((List<TKey> batch) => query(batch), size);
        }

        /// <summary>
        /// 把数据分成每批不超过 <paramref name="splitNumber"/> 个，逐批执行操作
        /// </summary>
        public static void SplitDataExecute<TKey>(this IEnumerable<TKey> keys, Action<List<TKey>> action, int splitNumber = DefaultBatchSize)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            // Duplicates are not removed here, and null keys run nothing.
            foreach (var batch in Split(keys, splitNumber)) action(batch);
        }

        /// <summary>
        /// 按数量分批
        /// </summary>
        public static IEnumerable<List<T>> Split<T>(IEnumerable<T> source, int size = DefaultBatchSize)
        {
            if (source == null) yield break;
            // Zero or negative sizes fall back to DefaultBatchSize.
            if (size <= 0) size = DefaultBatchSize;
            var batch = new List<T>(size);
            foreach (var item in source)
            {
                batch.Add(item);
                if (batch.Count == size)
                {
                    yield return batch;
                    // A fresh list is started after each yield, because the caller may keep the
                    // list it was given.
                    batch = new List<T>(size);
                }
            }
            // The remainder forms a last, shorter batch; empty input yields nothing.
            if (batch.Count > 0) yield return batch;
        }
    }
}
