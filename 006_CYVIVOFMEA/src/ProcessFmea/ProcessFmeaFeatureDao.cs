/*
 * Reads and bulk-updates process characteristics, requesting view-property eager loading on each
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.ProcessFmea
{
    public class ProcessFmeaFeatureDao : BaseDao<ProcessFmeaFeature>
    {
        /// <summary>
        /// The Description keyword filter applies only for a non-empty keyword; otherwise all
        /// features of the element are kept, and pagingInfo goes to ToList unchanged.
        /// </summary>
        public EntityList<ProcessFmeaFeature> GetListByElementId(double elementId, PagingInfo pagingInfo = null, string keyword = null)
        {
            return Query().Where(c => c.ProcessFmeaElementId == elementId)
                .WhereIf(keyword.IsNotEmpty(), c => c.Description.Contains(keyword))
                .ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// Sets ParentFeatureId to null on features pointing at any listed parent; an empty list
        /// does nothing.
        /// </summary>
        public virtual void DeleteFeatureRelation(List<double> parentIds)
        {
            if (parentIds.IsNotEmpty())
                DB.Update<ProcessFmeaFeature>()
                    .Set(p => p.ParentFeatureId, null)
                    .Where(c => parentIds.Contains((double)c.ParentFeatureId))
                    .Execute();
        }

        /// <summary>
        /// Joins each feature to its element and keeps those whose element has TreePId equal to
        /// forcusId.
        /// </summary>
        public EntityList<ProcessFmeaFeature> GetChildFeatures(double forcusId)
        {
            return Query().Join<ProcessFmeaElement>((pff, pfe) => pff.ProcessFmeaElementId == pfe.Id && pfe.TreePId == forcusId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
