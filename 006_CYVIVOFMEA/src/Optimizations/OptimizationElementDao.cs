/*
 * Data-access object for FmeaElement rows, adding nothing to BaseDao.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.FMEA.FmeaRangePlans;


namespace CYVIVO.FMEA.Optimizations
{
    public class OptimizationElementDao : BaseDao<FmeaElement>
    {
    }
}
