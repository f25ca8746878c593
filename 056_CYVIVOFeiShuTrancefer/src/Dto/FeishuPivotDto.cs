/*
 * Containers for records laid out as a table: FieldNames lists the columns, and each row carries
 * record and user metadata plus name/value pairs, with every field value kept as a string.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.FeiShu.Trancefer.Dto
{
    public class FeishuPivotResult
    {
        /// <summary>
        /// Collections start empty rather than null, so callers can add to them without a null
        /// check.
        /// </summary>
        public List<string> FieldNames { get; set; } = new List<string>();
        public List<FeishuPivotRow> Rows { get; set; } = new List<FeishuPivotRow>();
        /// <summary>
        /// Total is set on its own and is not computed from Rows in this class.
        /// </summary>
        public long Total { get; set; } = 0;
    }

    public class FeishuPivotRow
    {
        public string RecordDbId { get; set; }
        public string RecordId { get; set; }
        public string ViewId { get; set; }
        public DateTime? SyncTime { get; set; }
        public string CreatedById { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedByEmail { get; set; }
        public long? CreatedTime { get; set; }
        public string ModifiedById { get; set; }
        public string ModifiedByName { get; set; }
        public string ModifiedByEmail { get; set; }
        public long? ModifiedTime { get; set; }
        public List<FeishuPivotField> Fields { get; set; } = new List<FeishuPivotField>();
    }

    public class FeishuPivotField
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
