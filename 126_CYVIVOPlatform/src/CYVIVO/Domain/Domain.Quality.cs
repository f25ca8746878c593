using System;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 分页加载子数据（如明细、记录）时传给服务端的参数：要取的页。
    /// </summary>
    [Serializable]
    public class ChildPagingDataArgs
    {
        public ChildPagingDataArgs() { }

        public ChildPagingDataArgs(PagingInfo pagingInfo) { this.PagingInfo = pagingInfo; }

        /// <summary>分页信息</summary>
        public PagingInfo PagingInfo { get; set; }
    }
}
