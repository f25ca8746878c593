/*
 * Builds the paged detail query for a criteria object. With no setting id it returns all details.
 * Otherwise it joins each detail to its report and keeps only those whose report refers to the
 * given setting.
 */
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Core.Common.Dao;

namespace CYVIVO.SPC.CpkReport.Reports
{
	/// <summary>
	/// CPK报表明细 - 持久化访问对象
	/// </summary>
	public class SpcCpkReportDetailDao : CYVIVO.Core.Common.Dao.BaseDao<SpcCpkReportDetail>
	{
        public virtual EntityList<SpcCpkReportDetail> GetCpkReportDetailList(SpcCpkReportDetailCriteria criteria)
        {
            var query = Query();
            if (criteria.CpkReportSettingId.HasValue)
            {
                    // 要加上报表的查询条件
                    query.Join<SpcCpkReport>((dtl, report) => dtl.SpcCpkReportId == report.Id);
                    query.Where<SpcCpkReport>((dtl, report) => report.CpkReportSettingId == criteria.CpkReportSettingId);
            }

            // Loading with view properties fills ControlChartDefinitionName, which comes from the
            // linked report.
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
	}
}
