/*
 * Holds the fields shared by LogSql, LogStack and DataPortalLog: id, content, elapsed time, log
 * time, organisation, user, IP and environment. Each is mapped to a named Elasticsearch field.
 */
using Nest;
using System;

namespace CYVIVO.LogData
{
    /// <summary>
    /// 日志基类
    /// </summary>
    public class LogBase
    {
        /// <summary>
        /// The document id is stored in a field named LogId.
        /// </summary>
        [Text(Name = "LogId")]
        public object _id { get; set; }

        [Text(Name = "Content")]
        public string Content { get; set; }

        /// <summary>
        /// Long number; CriteriaBase has MinElapsed and MaxElapsed of the same type for range
        /// filters.
        /// </summary>
        [Number(NumberType.Long, Name = "Elapsed")]
        public long Elapsed { get; set; }

        [Date(Name = "LogTime")]
        public DateTime LogTime { get; set; }

        /// <summary>
        /// 库存组织
        /// </summary>
        [Text(Name = "InvOrg")]
        public string InvOrg { get; set; }

        [Text(Name = "LogBy")]
        public string LogBy { get; set; }

        /// <summary>
        /// 操作人的IP或客户端IP
        /// </summary>
        [Text(Name = "Ip")]
        public string Ip { get; set; }

        [Text(Name = "Env.keyword")]
        public string Env { get; set; }


    }
}
