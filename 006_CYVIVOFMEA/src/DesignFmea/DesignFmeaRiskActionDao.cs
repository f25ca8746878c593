/*
 * Data access for risk actions, fetching those that belong to a given set of severity rows.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.FMEA.DesignFmea
{
    /// <summary>
    /// fmea风险行动-数据访问层
    /// </summary>
    public class DesignFmeaRiskActionDao : BaseDao<DesignFmeaRiskAction>
    {
        /// <summary>
        /// 根据严重度Ids查询
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public EntityList<DesignFmeaRiskAction> GetListBySeverityIds(List<double> ids)
        {
            // An empty id list skips the query and returns a new empty list; otherwise the results
            // carry their view properties.
            return ids.IsNotEmpty() ? Query().Where(p => ids.Contains(p.SeverityId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()) : new EntityList<DesignFmeaRiskAction>();
        }
    }
}
