using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.Process
{
    /// <summary>
    /// 工序查询条件
    /// </summary>
    [Serializable]
    public class ProcessQueryInfo
    {
        /// <summary>
        /// 工单idList
        /// </summary>
        public List<double> WorkOrderIdList { get; set; }

        /// <summary>
        /// 第几页，默认第一页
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
