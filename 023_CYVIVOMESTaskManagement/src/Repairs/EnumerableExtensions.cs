using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MES.TaskManagement.Repairs
{
    /// <summary>
    /// 对<see cref="IEnumerable{T}"/> 接口定义方法的静态扩展方法类。
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// 扩展<see cref="IEnumerable{T}"/> 接口的 Partition 方法。
        /// 该方法把当前序列的成员进行分块，返回已分块的大小为 size 的列表序列，以及剩下的项组成的大小为 remaining 的最后一个列表。
        /// </summary>
        /// <typeparam name="TSource"><see cref="IEnumerable{T}"/> 接口的元素类型。</typeparam>
        /// <param name="source">当前对象所实现的 System.Collections.Generic.IEnumerable{T} 接口。</param>
        /// <param name="size">每个分块中允许的最大元素数。</param>
        /// <returns>已分块的大小为 size 的列表序列，以及剩下的项组成的大小为 remaining 的最后一个列表。remaining 的大小根据原始序列中的元素数而定。</returns>
        /// <exception cref="ArgumentNullException"> 
        /// source 为 null。
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException"> 
        /// size 小于 1。
        /// </exception>
        public static IEnumerable<IEnumerable<TSource>> Partition<TSource>(this IEnumerable<TSource> source, int size)
        {
            // The arguments are checked before the iterator is created, so errors throw at the
            // call instead of at the first enumeration.
            if (source == null)
                throw new ArgumentNullException("source");
            if (size <= 0)
                throw new ArgumentOutOfRangeException("size", "Size必须大于0。");
            return PartitionIterator<TSource>(source, size);
        }

        /// <summary>
        /// Streams the source in a single pass. For example, 7 items with size 3 give chunks of 3,
        /// 3 and 1.
        /// </summary>
        private static IEnumerable<IEnumerable<TSource>> PartitionIterator<TSource>(IEnumerable<TSource> source, int size)
        {
            List<TSource> buffer = new List<TSource>(size);
            foreach (TSource item in source)
            {
                buffer.Add(item);
                if (buffer.Count == size)
                {
                    // A copy is yielded because the buffer is cleared and reused, so earlier
                    // chunks stay intact.
                    yield return buffer.ToList();
                    buffer.Clear();
                }
            }
            // Only a non-empty remainder is emitted, so an empty source yields no chunks.
            if (buffer.Count > 0)
            {
                yield return buffer.ToList();
            }
        }
    }
}
