/*
 * Fetches design FMEA optimizations for one FMEA element id, either all of them or only those
 * whose FailureId is in a given list. Both queries run with the same eager-load options built from
 * LoadWithViewProperty.
 */
using System.Collections.Generic;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.FMEA.DesignFmea;

namespace CYVIVO.FMEA.Optimizations
{
    public class DesignFmeaOptimizationDao : BaseDao<DesignFmeaOptimization>
    {
        public EntityList<DesignFmeaOptimization> GetListByFmeaId(double fmeaId)
        {
            var q = Query();
            q.Where(p => p.DesignFmeaElementId == fmeaId);
            return q.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        public EntityList<DesignFmeaOptimization> GetListByFauilIds(double fmeailId, List<double> ids)
        {
            var q = Query();

            q.Where(p => p.DesignFmeaElementId == fmeailId);
            // An empty ids list adds no failure filter, so the call returns every optimization of
            // the element rather than none.
            if (ids.Count > 0) q.Where(p => ids.Contains(p.FailureId));

            return q.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
