/*
 * Adds to the generic DAO a query that loads risk actions by severity id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.MsrFmea
{
    public class MsrFmeaRiskActionDao : BaseDao<MsrFmeaRiskAction>
    {
        /// <summary>
        /// 通过严重度Id列表获取风险分析行动列表
        /// </summary>
        /// <param name="ids">严重度Id列表</param>
        /// <returns></returns>
        public EntityList<MsrFmeaRiskAction> GetListBySeverityIds(List<double> ids)
        {
            // Matches SeverityId against the given ids and eager-loads view properties, so
            // Description and FmeaId come back filled.
            return Query().Where(p => ids.Contains(p.SeverityId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
