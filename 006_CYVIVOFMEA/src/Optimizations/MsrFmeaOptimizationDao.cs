/*
 * Loads MsrFmeaOptimization records that belong to one MsrFmeaElementId. Both methods start from
 * the inherited Query(), filter on the element id, and materialize an EntityList with view
 * properties eager-loaded.
 */
using CYVIVO.FMEA.MsrFmea;
using CYVIVO.Core.Common.Dao;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.Optimizations
{
    public class MsrFmeaOptimizationDao : BaseDao<MsrFmeaOptimization>
    {
        /// <summary>
        /// The fmeaId argument is compared with MsrFmeaElementId, so it must be an element id; an
        /// id with no matching rows gives an empty list.
        /// </summary>
        public EntityList<MsrFmeaOptimization> GetListByFmeaId(double fmeaId)
        {
            var query = Query().Where(p => p.MsrFmeaElementId == fmeaId);
            return query.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过Fmea，Failure ids获取
        /// </summary>
        /// <param name="fmeailId"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        public EntityList<MsrFmeaOptimization> GetListByFauilIds(double fmeailId, List<double> ids)
        {
            var query = Query().Where(p => p.MsrFmeaElementId == fmeailId);
            if (ids.Count > 0)
                query.Where(p => ids.Contains(p.FailureId));
            return query.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
