/*
 * Adds two severity queries to the generic DAO. Both filter on FmeaElementId and eager-load view
 * properties such as ParentFailure and Description.
 */
using CYVIVO.Core;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.FMEA.MsrFmea
{
    public class MsrFmeaRiskSeverityDao : BaseDao<MsrFmeaRiskSeverity>
    {
        /// <summary>
        /// 通过fmeaId获取严重度列表
        /// </summary>
        /// <param name="fmeaId"></param>
        /// <returns></returns>
        public EntityList<MsrFmeaRiskSeverity> GetListByFmeaId(double fmeaId)
        {
            // The fmeaId argument is compared with FmeaElementId, which is the severity's element
            // reference.
            return Query().Where(p => p.FmeaElementId == fmeaId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 通过fmeaId和失效集合获取风险分析严重度集合
        /// </summary>
        /// <param name="fmeaId"></param>
        /// <param name="failureIds"></param>
        /// <returns></returns>
        public EntityList<MsrFmeaRiskSeverity> GetListBySelectNode(double fmeaId, List<double?> failureIds)
        {
            var query = Query().Where(p => p.FmeaElementId == fmeaId);
            // A null or empty failureIds list skips the extra Where call, which leaves only the
            // FmeaElementId condition built above.
            if (failureIds != null && failureIds.Count > 0)
                query.Where(c => failureIds.Contains(c.FailureId));
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
