using System;

namespace CYVIVO.Core.ApiModels
{
    /// <summary>
    /// 按关键字分页查询的参数；页码、页大小不传时由接口取默认值
    /// </summary>
    [Serializable]
    public class PagingKeywordQueryInfo
    {
        /// <summary>
        /// 页码
        /// </summary>
        public int? PageNumber { get; set; }

        /// <summary>
        /// 页大小
        /// </summary>
        public int? PageSize { get; set; }

        /// <summary>
        /// 关键字
        /// </summary>
        public string Keyword { get; set; }
    }
}
