/*
 * Null-tolerant helpers for sequences: emptiness checks, a per-item action, bulk adding and
 * conversion to an observable collection.
 */
using System.Collections.Generic;
using System.Linq;

namespace System
{
    /// <summary>
    /// 集合扩展
    /// </summary>
    public static class EnumerableExtension
    {
        /// <summary>
        /// 集合为 null 或没有元素
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source) => source == null || !source.Any();

        /// <summary>
        /// 集合不为 null 且有元素
        /// </summary>
        public static bool IsNotEmpty<T>(this IEnumerable<T> source) => source != null && source.Any();

        /// <summary>
        /// 对每个元素执行操作
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            // A null source does nothing, and in that case a null action is never checked.
            if (source == null) return;
            if (action == null) throw new ArgumentNullException(nameof(action));
            foreach (var item in source) action(item);
        }

        /// <summary>
        /// 把各元素加入列表（如 EntityList.DeletedList）
        /// </summary>
        public static void AddRange<T>(this IList<T> list, IEnumerable<T> items)
        {
            if (items == null) return;
            // Items are copied first, so a list can add a sequence drawn from itself without being
            // changed while enumerated; list.AddRange(list) doubles it, and null items add
            // nothing.
            foreach (var item in items.ToList()) list.Add(item);
        }

        /// <summary>
        /// 各元素组成的可观察集合（界面绑定的列表）
        /// </summary>
        public static Collections.ObjectModel.ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
            => new Collections.ObjectModel.ObservableCollection<T>(source ?? Enumerable.Empty<T>());
    }
}
