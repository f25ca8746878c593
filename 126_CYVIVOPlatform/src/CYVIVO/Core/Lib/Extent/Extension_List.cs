using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Core.Lib.Extent
{
    /// <summary>
    /// 集合与取值判断的帮助方法
    /// </summary>
    public static class Extension_List
    {
        /// <summary>
        /// 把序列复制成列表；null 为空列表
        /// </summary>
        public static List<T> ToList<T>(IEnumerable<T> source) => source == null ? new List<T>() : new List<T>(source);

        /// <summary>
        /// 值是否为给出的值之一
        /// </summary>
        public static bool Belongs<T>(this T value, params T[] values)
            => values != null && values.Contains(value, EqualityComparer<T>.Default);
    }
}
