/*
 * Filter for audit record queries, adding audit fields to the paging, time, organisation and
 * ordering inputs of CriteriaBase.
 */
using System;

namespace CYVIVO.LogData
{
    public class AuditItemCriteria : CriteriaBase
    {
        public string MainModuleName { get; set; }

        public string ModuleName { get; set; }

        public string CommandName { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public string MachineName { get; set; }
        /// <summary>
        /// Nullable so a query can leave the type unset.
        /// </summary>
        public AuditLogType? Type { get; set; }

        public LogSource? LogSource { get; set; }

        public string TraceId { get; set; }
    }
}
