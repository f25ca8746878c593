/*
 * Describes one entity change record as an Elasticsearch document: the model type and id acted on,
 * the action, the user and signer, the data and SQL, and the rows affected. It does not inherit
 * LogBase, so it declares its own LogTime, LogId and Env fields.
 */
using Nest;
using System;
using CYVIVO.LogData;

namespace CYVIVO.LogData
{
    public class EntityLog
    {
        [Date(Name = "LogTime")]
        public DateTime LogTime { get; set; }

        [Text(Name = "LogId")]
        public string LogId { get; set; }

        [Text(Name = "TraceId")]
        public string TraceId { get; set; }

        [Text(Name = "OperatorAction")]
        public string OperatorAction { get; set; }

        [Text(Name = "ModelType")]
        public string ModelType { get; set; }

        [Text(Name = "ModelId")]
        public string ModelId { get; set; }

        [Text(Name = "InvOrg")]
        public string InvOrg { get; set; }

        [Text(Name = "User")]
        public string User { get; set; }

        [Text(Name = "SignatureBy")]
        public string SignatureBy { get; set; }

        [Text(Name = "SignatureType")]
        public string SignatureType { get; set; }

        [Text(Name = "Data")]
        public string Data { get; set; }

        [Text(Name = "Sql")]
        public string Sql { get; set; }

        /// <summary>
        /// The row count is kept as text, not as a number field.
        /// </summary>
        [Text(Name = "RowAffected")]
        public string RowAffected { get; set; }

        [Text(Name = "Env.keyword")]
        public string Env { get; set; }
    }
}
