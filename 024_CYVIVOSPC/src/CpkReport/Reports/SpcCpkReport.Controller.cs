/*
 * Runs the detail-list query as a domain service. The detail criteria resolves this controller in
 * its Fetch and passes itself in. The controller then forwards the criteria unchanged to the
 * injected detail DAO, which builds and pages the query.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Core.Common.Service;
using CYVIVO.SPC.CpkReport.Reports;
using CYVIVO.SPC.CpkReport.Settings;
using CYVIVO.Log;

namespace CYVIVO.SPC.CpkReport.Reports
{
    /// <summary>
    /// CPK报表 - 业务控制器
    /// </summary>
    public class SpcCpkReportController : DomainService
    {

        private readonly SpcCpkReportDetailDao _spcCpkReportDetailDao;

        /// <summary>
        /// Receives the detail DAO through constructor injection; the list query here delegates to
        /// it.
        /// </summary>
        public SpcCpkReportController(SpcCpkReportDetailDao spcCpkReportDetailDao)
        {
            _spcCpkReportDetailDao = spcCpkReportDetailDao;
        }

        public virtual EntityList<SpcCpkReportDetail> GetCpkReportDetailList(SpcCpkReportDetailCriteria criteria)
        {
            return _spcCpkReportDetailDao.GetCpkReportDetailList(criteria);
        }
    }
}
