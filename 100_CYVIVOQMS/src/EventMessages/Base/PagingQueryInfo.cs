using System;

namespace CYVIVO.EventMessages.Base
{
    /// <summary>
    /// 分页查询参数
    /// </summary>
    [Serializable]
    public class PagingQueryInfo
    {
        /// <summary>
        /// 页码
        /// </summary>
        public int? PageNumber { get; set; }

        /// <summary>
        /// 页大小
        /// </summary>
        public int? PageSize { get; set; }
    }
}
