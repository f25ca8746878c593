/*
 * Filter for DataPortalLog queries, with one property per logged field plus the paging and time
 * inputs of CriteriaBase.
 */
namespace CYVIVO.LogData
{
    /// <summary>
    /// 所有通讯日志
    /// </summary>
    public class DataPortalLogCriteria : CriteriaBase
    {
        /// <summary>
        /// Nullable so the success state can be left out of a query.
        /// </summary>
        public bool? IsSuccess { get; set; }

        public string ServiceName { get; set; }

        public string ApiType { get; set; }

        public string ApiName { get; set; }

        public string Method { get; set; }

        public string Request { get; set; }

        public string Response { get; set; }

        public string Error { get; set; }

        public string User { get; set; }

        public string Ip { get; set; }

        /// <summary>
        /// Not nullable, so it is 0 unless set.
        /// </summary>
        public long ExecutionTime { get; set; }
    }
}
