/*
 * Serializable page of debug notice items, with optional paging and total-count values.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.DebugNotices.Datas
{
    [Serializable]
    public class DebugNoticeData
    {
        public int? PageNumber { get; set; }
        public int? PageSize { get; set; }

        public int? TotalCount { get; set; }
        /// <summary>
        /// Get-only and initialized here, so callers add items to the list instead of replacing it.
        /// </summary>
        public List<DebugNoticeItem> DataInfos { get; } = new List<DebugNoticeItem>();
    }
}
