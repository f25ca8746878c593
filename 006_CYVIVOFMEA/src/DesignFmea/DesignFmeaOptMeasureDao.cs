/*
 * Loads one FMEA element's DFMEA optimisation measures by joining each measure to its parent
 * optimisation.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.DesignFmea
{
    public class DesignFmeaOptMeasureDao : BaseDao<DesignFmeaOptMeasure>
    {
        public EntityList<DesignFmeaOptMeasure> GetListByFmeaId(double fmeaId)
        {
            // The element id lives only on the optimisation, so the join is needed to filter
            // measures by it.
            return Query().Join<DesignFmeaOptimization>((a,b) => a.OptimizationId == b.Id)
                .Where<DesignFmeaOptimization>((a, b) => b.DesignFmeaElementId == fmeaId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
