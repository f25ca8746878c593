/*
 * Serializable container for one page of results together with the total row count across all
 * pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Core.Common
{
    /// <summary>
    /// 一页数据与查询到的总条数
    /// </summary>
    [Serializable]
    public class PageList<T>
    {
        public PageList() { }

        public PageList(IEnumerable<T> items, long total)
        {
            // The items are copied into a new list, and a null sequence becomes an empty list, so
            // Items is not null after this constructor.
            this.Items = items?.ToList() ?? new List<T>();
            this.Total = total;
        }

        /// <summary>本页数据</summary>
        public List<T> Items { get; set; } = new List<T>();

        /// <summary>总条数</summary>
        public long Total { get; set; }
    }
}
