/*
 * Filter for SQL log queries, adding a client IP to CriteriaBase.
 */
namespace CYVIVO.LogData
{
    public class LogSqlCriteria : CriteriaBase
    {
        /// <summary>
        /// 客户端IP
        /// </summary>
        public string Ip { get; set; }
    }
}
