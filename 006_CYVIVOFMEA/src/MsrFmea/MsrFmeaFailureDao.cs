/*
 * Queries MSR FMEA failures by owning element, by function, or by lists of either. Each query
 * eager-loads view properties such as FmeaType, and the class also clears parent-failure links in
 * bulk.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;


namespace CYVIVO.FMEA.MsrFmea
{
    /// <summary>
    /// FMEA-MSR失效数据访问对象
    /// </summary>
    public class MsrFmeaFailureDao : BaseDao<MsrFmeaFailure>
    {
        public EntityList<MsrFmeaFailure> GetListByElementId(double elementId)
        {
            return Query()
               .Where<MsrFmeaFailure>(p => p.MsrFmeaElementId == elementId)
               .ToList<MsrFmeaFailure>(
                pagingInfo: null,
                eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }
        public EntityList<MsrFmeaFailure> GetListByElementIds(List<double> ids)
        {
            return Query()
               .Where(p => ids.Contains(p.MsrFmeaElementId))
               .ToList<MsrFmeaFailure>(
                pagingInfo: null,
                eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// The Description filter is applied only when keyword is non-empty, as a substring match.
        /// Paging is applied only when pagingInfo is given.
        /// </summary>
        public EntityList<MsrFmeaFailure> GetListByFunctionId(double functionId, PagingInfo pagingInfo = null, string keyword = null)
        {
            return Query()
                .Where(p => p.FunctionId == functionId)
                 .WhereIf<MsrFmeaFailure>(keyword.IsNotEmpty(), p => p.Description.Contains(keyword))
                .ToList<MsrFmeaFailure>(
                 pagingInfo: pagingInfo,
                 new EagerLoadOptions().LoadWithViewProperty());
        }

        public EntityList<MsrFmeaFailure> GetListByFuncIds(List<double> funcIds)
        {
            // Unlike the function query, this has no paging or keyword, so it returns every
            // failure of the listed functions.
            return Query().Where<MsrFmeaFailure>(p => funcIds.Contains(p.FunctionId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

        }

        public virtual void DeleteFailureRelation(List<double> parentIds)
        {
            // An empty list skips the statement. Otherwise a single UPDATE sets ParentFailureId to
            // null on every failure whose parent is in the list, leaving the failures themselves
            // in place.
            if (parentIds.IsNotEmpty())
                DB.Update<MsrFmeaFailure>().Set(p => p.ParentFailureId, default(double?)).Where(c => parentIds.Contains((double)c.ParentFailureId)).Execute();

        }
    }
}
