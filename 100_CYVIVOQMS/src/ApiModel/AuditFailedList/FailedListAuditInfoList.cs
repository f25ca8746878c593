using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.AuditFailedList
{
    /// <summary>
    /// 待确认列表列表
    /// </summary>
    [Serializable]
    public class FailedListAuditInfoList
    {
        /// <summary>
        /// 待确认列表列表
        /// </summary>
        public List<FailedListAuditInfo> FailedListAuditList { get; set; }

        /// <summary>
        /// 总数
        /// </summary>
        public int TotalCount { get; set; }
    }
}
