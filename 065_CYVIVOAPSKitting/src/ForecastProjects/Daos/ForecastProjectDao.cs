/*
 * Looks up one forecast offset project by its numeric id and returns null through FirstOrDefault
 * when no row matches.
 */
using CYVIVO.APS.Kitting.ForecastProjects;
using CYVIVO.Domain;
using System.Linq;

namespace CYVIVO.APS.Kitting.ForecastProjects.Daos
{
    /// <summary>
    /// 预测冲销方案数据访问接口
    /// </summary>
    public class ForecastProjectDao : CYVIVO.Core.Common.Dao.BaseDao<ForecastProject>
    {
        public virtual ForecastProject GetProjectById(double projectId)
        {
            return Query().Where(p => p.Id == projectId).FirstOrDefault();
        }
	}
}
