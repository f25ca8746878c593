/*
 * Extension method that reports whether two sequences share at least one element.
 */
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Common
{
    /// <summary>
    /// 集合扩展方法
    /// </summary>
    public static class ApsEnumerableExtension
    {
        /// <summary>
        /// 两个集合是否有交集（至少有一个相同元素）。任一集合为 null 时视为没有交集。
        /// </summary>
        public static bool IsIntersect<T>(this IEnumerable<T> source, IEnumerable<T> other)
        {
            if (source == null || other == null) return false;
            // A set passed as other is used as is, with its own comparer; any other sequence is
            // copied into a HashSet that uses the default equality.
            var set = other as ISet<T> ?? new HashSet<T>(other);
            // An empty source returns false.
            return source.Any(set.Contains);
        }
    }
}
