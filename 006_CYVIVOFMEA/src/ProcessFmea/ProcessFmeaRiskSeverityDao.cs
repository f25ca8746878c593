/*
 * Reads process FMEA risk severities for one FMEA element id, optionally narrowed to a set of
 * failure ids. Both queries eager-load with LoadWithViewProperty.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System.Collections.Generic;

namespace CYVIVO.FMEA.ProcessFmea
{
    public class ProcessFmeaRiskSeverityDao : BaseDao<ProcessFmeaRiskSeverity>
    {
        public EntityList<ProcessFmeaRiskSeverity> GetListByFmeaId(double fmeaId)
        {
            var q = Query();
            q.Where(p => p.FmeaElementId == fmeaId);
            return q.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        public EntityList<ProcessFmeaRiskSeverity> GetListBySelectNode(double fmeaId, List<double?> fauilIds)
        {
            var q = Query();
            q.Where(p => p.FmeaElementId == fmeaId);

            // The id list may be null or empty; in either case no failure filter is added and
            // every severity of the element is returned. With fmeaId 7 and ids [3, 4], only rows
            // on element 7 whose FailureId is 3 or 4 come back.
            if (fauilIds != null && fauilIds.Count > 0) q.Where(c => fauilIds.Contains(c.FailureId));

            return q.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
