/*
 * Describes one audit record as stored in Elasticsearch. Each property has a NEST mapping
 * attribute that sets its field name and type, so records match what AuditItemCriteria filters on
 * and what ILogService.Add(AuditItem) and GetAuditItemList read and write. Some properties are
 * stored under a name that differs from the C# property name.
 */
using Nest;
using System;

namespace CYVIVO.LogData
{
    public class AuditItem
    {
        /// <summary>
        /// The document id is stored in a field named LogId rather than under the property name.
        /// </summary>
        [Text(Name = "LogId")]
        public object _id { get; set; }

        [Number(Name = "LogNum")]
        public long LogNum { get; set; }

        [Text(Name = "Title")]
        public string Title { get; set; }

        [Text(Name = "Content")]
        public string Content { get; set; }

        [Text(Name = "FriendlyContent")]
        public string FriendlyContent { get; set; }

        [Text(Name = "PrivateContent")]
        public string PrivateContent { get; set; }

        [Text(Name = "User")]
        public string User { get; set; }

        [Text(Name = "InvOrg")]
        public string InvOrg { get; set; }

        /// <summary>
        /// MachineName is stored under the field name Source.
        /// </summary>
        [Text(Name = "Source")]
        public string MachineName { get; set; }

        [Text(Name = "MainModuleName")]
        public string MainModuleName { get; set; }

        [Text(Name = "ModuleName")]
        public string ModuleName { get; set; }

        [Text(Name = "CommandName")]
        public string CommandName { get; set; }

        [Text(Name = "Env.keyword")]
        public string Env { get; set; }

        [Text(Name = "TraceId")]
        public string TraceId { get; set; }

        /// <summary>
        /// Mapped as a byte number; the AuditLogType values 0 to 5 fit in it.
        /// </summary>
        [Number(NumberType.Byte, Name = "Type")]
        public AuditLogType Type { get; set; }

        [Number(NumberType.Byte, Name = "LogSource")]
        public LogSource LogSource { get; set; }

        [Date(Name = "LogTime")]
        public DateTime LogTime { get; set; }
    }
}
