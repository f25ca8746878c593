/*
 * Loads the MSR-FMEA optimization measures of one element by joining each measure to its
 * optimization.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Core.Common.Dao;

namespace CYVIVO.FMEA.MsrFmea
{
    public class MsrFmeaOptMeasureDao : BaseDao<MsrFmeaOptMeasure>
    {
		/// <summary>
		/// 根据FmeaId查询FMEA_MSR优化措施表列表
		/// </summary>
		/// <param name="fmeaId">FmeaId</param>
		public EntityList<MsrFmeaOptMeasure> GetListByFmeaId(double fmeaId)
		{
			// Despite its name, fmeaId is compared with the optimization's MsrFmeaElementId, so
			// callers pass an element Id.
			return  Query().Join<MsrFmeaOptimization>((a,b)=>a.OptimizationId==b.Id).Where<MsrFmeaOptimization>((a,b)=>b.MsrFmeaElementId==fmeaId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
		}
	}
}
