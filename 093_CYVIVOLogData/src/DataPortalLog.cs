/*
 * Describes one logged service call as an Elasticsearch document: service, API, method, request,
 * response, error, user and timing. These fields are added to the common ones inherited from
 * LogBase.
 */
using Nest;
using System;

namespace CYVIVO.LogData
{
    /// <summary>
    /// 记录所有通信
    /// </summary>
    public class DataPortalLog : LogBase
    {
        /// <summary>
        /// Held as a string but mapped as an Elasticsearch boolean, and a null value is indexed as
        /// true.
        /// </summary>
        [Boolean(NullValue = true, Name = "IsSuccess")]
        public string IsSuccess { get; set; }

        [Text(Name = "ServiceName")]
        public string ServiceName { get; set; }

        [Text(Name = "ApiType")]
        public string ApiType { get; set; }

        [Text(Name = "ApiName")]
        public string ApiName { get; set; }

        [Text(Name = "Method")]
        public string Method { get; set; }

        [Text(Name = "Request")]
        public string Request { get; set; }

        [Text(Name = "Response")]
        public string Response { get; set; }

        [Text(Name = "Error")]
        public string Error { get; set; }

        [Text(Name = "UserId")]
        public string UserId { get; set; }

        [Text(Name = "User")]
        public string User { get; set; }

        /// <summary>
        /// Stored as a long number, separate from the inherited Elapsed field.
        /// </summary>
        [Number(NumberType.Long, Name = "ExecutionTime")]
        public long ExecutionTime { get; set; }
    }
}
