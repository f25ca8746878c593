/*
 * Describes one page of a query: which page and how many rows per page, and whether a total row
 * count should be queried. After a query, TotalCount holds the number of matching rows. PageCount
 * rounds up. For example, TotalCount 45 and PageSize 20 give (45 + 19) / 20 = 3 pages. Skip widens
 * to long before multiplying, so page 3 of 20 skips 40 rows. IsNullOrEmpty treats these as no
 * paging: null, the shared Empty instance, a non-positive page size, or a page size of
 * int.MaxValue.
 */
using System;

namespace CYVIVO
{
    /// <summary>
    /// 分页信息：页码从 1 开始；查询后 TotalCount 为满足条件的总行数（IsNeedCount 为真时）。
    /// </summary>
    [Serializable]
    public class PagingInfo
    {
        /// <summary>
        /// 不分页
        /// </summary>
        public static readonly PagingInfo Empty = new PagingInfo(1, int.MaxValue, false);

        /// <summary>
        /// Defaults to the first page of 20 rows, with a total count requested.
        /// </summary>
        public PagingInfo() : this(1, 20, true) { }

        public PagingInfo(int pageNumber, int pageSize) : this(pageNumber, pageSize, true) { }

        public PagingInfo(int pageNumber, int pageSize, bool isNeedCount)
        {
            this.PageNumber = pageNumber;
            this.PageSize = pageSize;
            this.IsNeedCount = isNeedCount;
        }

        /// <summary>
        /// A known total is stored directly and IsNeedCount stays false. An int third argument
        /// selects this overload, while a bool selects the one above.
        /// </summary>
        public PagingInfo(int pageNumber, int pageSize, int totalCount) : this(pageNumber, pageSize, false)
        {
            this.TotalCount = totalCount;
        }

        /// <summary>
        /// 页码（从 1 开始）
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        /// 每页行数
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 总行数
        /// </summary>
        public long TotalCount { get; set; }

        /// <summary>
        /// 是否需要统计总行数
        /// </summary>
        public bool IsNeedCount { get; set; }

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount => this.PageSize <= 0 ? 0 : (int)((this.TotalCount + this.PageSize - 1) / this.PageSize);

        /// <summary>
        /// 是否为空（不分页）
        /// </summary>
        public static bool IsNullOrEmpty(PagingInfo pagingInfo)
            => pagingInfo == null || pagingInfo == Empty || pagingInfo.PageSize <= 0 || pagingInfo.PageSize == int.MaxValue;

        /// <summary>
        /// 跳过的行数
        /// </summary>
        public long Skip => (long)Math.Max(this.PageNumber - 1, 0) * this.PageSize;
    }
}
