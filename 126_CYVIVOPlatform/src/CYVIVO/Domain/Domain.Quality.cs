/*
 * Argument types for loading the child list under a view's current entity: the base carries only
 * the parent entity, and the paging subclass adds which page to fetch and the sort order.
 */
using System;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 加载子数据（桌面客户端视图中附加的子列表）时的参数：子数据所属的实体。
    /// </summary>
    [Serializable]
    public class ChildDataArgs
    {
        /// <summary>子数据所属的实体（视图的当前实体）</summary>
        public Entity Parent { get; set; }
    }

    /// <summary>
    /// 分页加载子数据（如明细、记录）时传给服务端的参数：要取的页与排序。
    /// </summary>
    [Serializable]
    public class ChildPagingDataArgs : ChildDataArgs
    {
        /// <summary>
        /// Leaves PagingInfo and SortInfo null for the caller to fill.
        /// </summary>
        public ChildPagingDataArgs() { }

        /// <summary>
        /// Sets only PagingInfo; SortInfo stays null.
        /// </summary>
        public ChildPagingDataArgs(PagingInfo pagingInfo) { this.PagingInfo = pagingInfo; }

        /// <summary>分页信息</summary>
        public PagingInfo PagingInfo { get; set; }

        /// <summary>排序（按列表的排序列）</summary>
        public System.Collections.Generic.IList<OrderInfo> SortInfo { get; set; }
    }
}
