/*
 * Removes duplicates using a caller-supplied equality function instead of an IEqualityComparer,
 * keeping items in source order.
 */
namespace System.Linq
{
    /// <summary>
    /// 以比较函数去重
    /// </summary>
    public static class DistinctComparerExtension
    {
        /// <summary>
        /// 按 comparer 判定相等去重，保留每组第一次出现的元素
        /// </summary>
        public static System.Collections.Generic.IEnumerable<T> Distinct<T>(this System.Collections.Generic.IEnumerable<T> source, Func<T, T, bool> comparer)
        {
            var result = new System.Collections.Generic.List<T>();
            foreach (var item in source)
            {
                // Each new item is compared against every item already kept, as comparer(kept,
                // item), so the work grows with the square of the count; the source is read once
                // and the result is built eagerly.
                if (!result.Any(p => comparer(p, item))) result.Add(item);
            }
            return result;
        }
    }
}
