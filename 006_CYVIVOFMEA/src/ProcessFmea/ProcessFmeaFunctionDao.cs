/*
 * Reads and bulk-updates PFMEA functions by element, characteristic or tree position, requesting
 * view-property eager loading on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.ProcessFmea
{
    public class ProcessFmeaFunctionDao : BaseDao<ProcessFmeaFunction>
    {
        public EntityList<ProcessFmeaFunction> GetListByElementId(double elementId)
        {
            return Query().Where(p => p.ProcessFmeaElementId == elementId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Adds the keyword filter on the Function text only when keyword is non-empty; pagingInfo
        /// goes to ToList unchanged.
        /// </summary>
        public EntityList<ProcessFmeaFunction> GetListByFeatureId(double featureId, PagingInfo pagingInfo = null, string keyword = null)
        {
            return Query().Where(p => p.FeatureId == featureId)
                .WhereIf(keyword.IsNotEmpty(), c => c.Function.Contains(keyword))
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Same join as ProcessFmeaFeatureDao.GetChildFeatures: keeps functions whose element has
        /// TreePId equal to forcusId.
        /// </summary>
        public EntityList<ProcessFmeaFunction> GetChildFunctions(double forcusId)
        {
            return Query().Join<ProcessFmeaElement>((pff, pfe) => pff.ProcessFmeaElementId == pfe.Id && pfe.TreePId == forcusId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Fetches functions for several characteristics in one query; for example, featureIds [3,
        /// 8] returns those whose FeatureId is 3 or 8.
        /// </summary>
        public EntityList<ProcessFmeaFunction> GetListByFeatureIds(List<double> featureIds)
        {
            return Query().Where(p => featureIds.Contains(p.FeatureId))
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Sets ParentFunctionId to null on every function whose parent is listed; nothing runs for
        /// an empty list.
        /// </summary>
        public virtual void DeleteFunctionRelation(List<double> parentIds)
        {
            if (parentIds.IsNotEmpty())
                DB.Update<ProcessFmeaFunction>()
                    .Set(p => p.ParentFunctionId, null)
                    .Where(c => parentIds.Contains((double)c.ParentFunctionId))
                    .Execute();
        }
    }
}
