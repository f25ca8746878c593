/*
 * Loads all MSR-FMEA optimizations of one element, together with their view properties.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Core.Common.Dao;

namespace CYVIVO.FMEA.MsrFmea
{
    public class MsrFmeaOptimizationDao : BaseDao<MsrFmeaOptimization>
    {
		/// <summary>
		/// 根据FmeaId查询FMEA_MSR优化表列表
		/// </summary>
		/// <param name="fmeaId">FmeaId</param>
		public EntityList<MsrFmeaOptimization> GetListByFmeaId(double fmeaId)
		{
           // fmeaId is matched against MsrFmeaElementId, so the argument is an element Id. View
           // properties such as AP, FailureMode and the element names are eager-loaded.
           return Query().Where(p => p.MsrFmeaElementId == fmeaId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
		}
	}
}
