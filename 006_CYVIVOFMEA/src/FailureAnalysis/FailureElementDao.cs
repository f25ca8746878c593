/*
 * Data access for FmeaElement rows, with a lookup of every element in one range plan.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.FMEA.FmeaRangePlans;

namespace CYVIVO.FMEA.FailureAnalysis
{
    public class FailureElementDao : BaseDao<FmeaElement>
    {
        /// <summary>
        /// 通过FMEA范围计划id获取FMEA元素
        /// </summary>
        /// <param name="planId"></param>
        /// <returns></returns>
        public virtual EntityList<FmeaElement> GetElementsByPlanId(double planId)
        {
            // Filters on FmeaRangePlanId only, so the result includes the element the caller
            // started from.
            return Query()
                .Where(fe => fe.FmeaRangePlanId == planId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
