using System.Linq.Expressions;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.SPC.CpkReport.Settings;
using CYVIVO.Core.Common.Dao;

namespace CYVIVO.SPC.CpkReport.Reports
{
	/// <summary>
	/// CPK报表 - 持久化访问对象
	/// </summary>
	public class SpcCpkReportDao : CYVIVO.Core.Common.Dao.BaseDao<SpcCpkReport>
	{
	}
}
