using System;
using System.Collections.Generic;

namespace CYVIVO.Core.ApiModels
{
    /// <summary>
    /// 分页返回的基础数据：页码、页大小、总数与本页数据
    /// </summary>
    [Serializable]
    public class PagingBaseDataInfo
    {
        /// <summary>
        /// 页码
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        /// 页大小
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 总数
        /// </summary>
        public int TotalCount { get; set; }

        /// <summary>
        /// 本页数据
        /// </summary>
        public List<BaseDataInfo> DataInfos { get; set; } = new List<BaseDataInfo>();
    }
}
