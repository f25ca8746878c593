/*
 * Data access for FMEA elements that adds a lookup of all the elements belonging to one range
 * plan.
 */
using CYVIVO.Common;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.FMEA.DesignFmea;
using CYVIVO.FMEA.FmeaRangePlans;
using System.Linq;
using CYVIVO.ManagedProperty;

namespace CYVIVO.FMEA.FunctionAnalysis
{
	public class FunctionElementDao : BaseDao<FmeaElement>
	{
	    public virtual EntityList<FmeaElement> GetElementsByPlanId(double planId)
	    {
	        // View properties are eager-loaded with the result. A plan with no elements gives an
	        // empty list.
	        return Query().Where(fe => fe.FmeaRangePlanId == planId).ToList(null,new EagerLoadOptions().LoadWithViewProperty());
	    }
	}
}
