/*
 * Data access for PFMEA severity standards, loading the rows that belong to one evaluation
 * standard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Common;

namespace CYVIVO.FMEA.Standards.SeverityStandards
{
    public class ProcessSeverityStandardDao : BaseDao<ProcessSeverityStandard>
    {
        /// <summary>
        /// 通过fmeastandardid加载List
        /// </summary>
        /// <param name="fmeaStandardId"></param>
        /// <param name="sortInfo"></param>
        /// <param name="pagingInfo"></param>
        /// <returns></returns>
        public virtual EntityList<ProcessSeverityStandard> GetListByFmeaStandarId(double fmeaStandardId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            // Filters on FmeaStandardId and returns the rows with the highest Index first. View
            // properties are loaded eagerly with each row.
            return Query()
                .Where(c => c.FmeaStandardId == fmeaStandardId).OrderByDescending(c => c.Index).ToList((PagingInfo)null
                , new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
