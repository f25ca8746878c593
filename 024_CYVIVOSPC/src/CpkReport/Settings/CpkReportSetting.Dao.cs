using System.Linq.Expressions;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Core.Common.Dao;

namespace CYVIVO.SPC.CpkReport.Settings
{
    /// <summary>
    /// CPK分析报表 - 持久化访问对象
    /// </summary>
    public class CpkReportSettingDao : CYVIVO.Core.Common.Dao.BaseDao<CpkReportSetting>
    {
    }
}
