/*
 * Reads severity rows for one FMEA element, with view properties loaded. It returns either the
 * whole element's rows or, through GetListBySelectNode, works from the same element filter with a
 * list of failure ids as well.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.FMEA.DesignFmea
{
    public class DesignFmeaRiskSeverityDao : BaseDao<DesignFmeaRiskSeverity>
    {
        public EntityList<DesignFmeaRiskSeverity> GetListByFmeaId(double fmeaId)
        {
            return Query().Where(p => p.FmeaElementId == fmeaId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 根据节点选择获取严重度风险分析的值
        /// </summary>
        /// <param name="fmeaId"></param>
        /// <param name="fauilIds"></param>
        /// <returns></returns>
        public EntityList<DesignFmeaRiskSeverity> GetListBySelectNode(double fmeaId, List<double?> fauilIds)
        {
            IEntityQueryer<DesignFmeaRiskSeverity> query = Query().Where(p => p.FmeaElementId == fmeaId);

            // A null or empty failure id list leaves only the element filter, so the whole
            // element's rows come back.
            if (fauilIds != null && fauilIds.Count > 0)
            {
                query.Where(c => fauilIds.Contains(c.FailureId));
            }

            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());

        }
    }
}
