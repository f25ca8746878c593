/*
 * Serves the bill-instruct report: it runs a criteria query over BillInstructReport outside any
 * transaction and returns the materialized list that BillInstructReportCriteria.Fetch hands back.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.WCS.Statistics
{
    public partial class BillInstructReportController : DomainController
    {
        /// <summary>
        /// 根据criteria仓储 查询并返回 BillInstructReport
        /// </summary>
        [OperationBehavior(Transaction = TransactionOption.NotSupport)]
        public virtual EntityList GetBillInstructReports(BillInstructReportCriteria criteria)
        {
            return this.Query<BillInstructReport>(criteria).ToList<BillInstructReport>();
        }
    }
}
