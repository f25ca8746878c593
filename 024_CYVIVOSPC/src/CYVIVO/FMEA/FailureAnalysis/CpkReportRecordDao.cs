/*
 * Data access object for CpkReportRecord entities; all behavior comes from the generic BaseDao.
 */
using CYVIVO.Core.Common.Dao;

using CYVIVO.SPC.CpkReport.Reports;

namespace CYVIVO.FMEA.FailureAnalysis
{
    public class CpkReportRecordDao : BaseDao<CpkReportRecord>
    {
        public CpkReportRecordDao() 
        { 
        }
    }
}
