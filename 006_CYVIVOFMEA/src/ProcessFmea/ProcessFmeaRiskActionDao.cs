/*
 * Loads process FMEA risk actions whose SeverityId is one of the given ids, eager-loading with
 * LoadWithViewProperty like the other daos.
 */
using System.Collections.Generic;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.FMEA.ProcessFmea;

namespace CYVIVO.FMEA.ProcessFmea
{
    public class ProcessFmeaRiskActionDao : BaseDao<ProcessFmeaRiskAction>
    {
        public EntityList<ProcessFmeaRiskAction> GetListBySeverityIds(List<double> ids)
        {
            var q = Query();
            q.Where(p => ids.Contains(p.SeverityId));
            return q.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
