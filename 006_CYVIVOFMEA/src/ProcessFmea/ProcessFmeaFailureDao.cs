/*
 * Queries and bulk-updates PFMEA failures through the BaseDao query builder, requesting
 * view-property eager loading on every read so values such as FmeaType are requested with the
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.ProcessFmea
{
    public class ProcessFmeaFailureDao : BaseDao<ProcessFmeaFailure>
    {
        public EntityList<ProcessFmeaFailure> GetListByElementId(double elementId)
        {
            return Query().Where(p => p.ProcessFmeaElementId == elementId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        public EntityList<ProcessFmeaFailure> GetListByElementIds(List<double> ids)
        {
            return Query().Where(p => ids.Contains(p.ProcessFmeaElementId))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        public EntityList<ProcessFmeaFailure> GetListByFuncIds(List<double> funcIds)
        {
            return Query().Where(p => funcIds.Contains(p.FunctionId))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// The Description keyword filter is added only when keyword is not empty, so a null or
        /// empty keyword keeps every failure of the function; pagingInfo is passed to ToList
        /// unchanged.
        /// </summary>
        public EntityList<ProcessFmeaFailure> GetListByFunctionId(double functionId, PagingInfo pagingInfo = null, string keyword = null)
        {
            return Query().Where(p => p.FunctionId == functionId)
                .WhereIf(keyword.IsNotEmpty(), p => p.Description.Contains(keyword))
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Clears ParentFailureId on every failure whose parent is in parentIds, and an empty list
        /// skips the update. For example, parentIds [4] detaches failures 7 and 9 if both point at
        /// 4.
        /// </summary>
        public virtual void DeleteFailureRelation(List<double> parentIds)
        {
            if (parentIds.IsNotEmpty())
                DB.Update<ProcessFmeaFailure>()
                    .Set(p => p.ParentFailureId, null)
                    .Where(c => parentIds.Contains((double)c.ParentFailureId))
                    .Execute();
        }
    }
}
