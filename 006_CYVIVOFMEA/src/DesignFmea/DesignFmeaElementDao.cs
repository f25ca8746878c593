/*
 * Reads DesignFmeaElement rows through the Query builder from BaseDao. Each method applies its own
 * Where filter and asks for view properties with LoadWithViewProperty, so projected codes and
 * names come with the rows.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.FMEA.Standards;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.FMEA.DesignFmea
{
    public class DesignFmeaElementDao : BaseDao<DesignFmeaElement>
    {
        /// <summary>
        /// This method matches on FmeaElementId, not on the row's own Id, and keeps the first
        /// matching row.
        /// </summary>
        public DesignFmeaElement GetByElementId(double elementId)
        {
            return  this.Query().Where(p => p.FmeaElementId == elementId).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// With TreePId null, the filter keeps the row whose Id equals fmeaElementId and its direct
        /// children, whose TreePId equals it. A given TreePId adds the row with that Id. For
        /// example, TreePId 5 with fmeaElementId 9 yields row 5, row 9 and the children of 9,
        /// ordered by Index.
        /// </summary>
        public EntityList<DesignFmeaElement> GetList(double? TreePId, double fmeaElementId)
        {
            var criteria = this.Query();
            if (TreePId == null)
                criteria.Where(p => p.TreePId == fmeaElementId || p.Id == fmeaElementId);
            else
                criteria.Where(p => p.Id == TreePId || p.TreePId == fmeaElementId || p.Id == fmeaElementId);
            return criteria.OrderBy(c => c.Index).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

        }

        /// <summary>
        /// The filter is the same as in GetList, but this method also eager-loads the feature,
        /// function, failure and severity lists plus each severity's ActionList.
        /// </summary>
        public EntityList<DesignFmeaElement> GetExperienceList(double? TreePId, double fmeaElementId)
        {
            var criteria = this.Query();
            if (TreePId == null)
                criteria.Where(p => p.TreePId == fmeaElementId || p.Id == fmeaElementId);
            else
                criteria.Where(p => p.Id == TreePId || p.TreePId == fmeaElementId || p.Id == fmeaElementId);
            return criteria.OrderBy(c => c.Index).ToList(null, new EagerLoadOptions().LoadWithViewProperty()
                .LoadWith(DesignFmeaElement.FeatureListProperty)
                .LoadWith(DesignFmeaElement.FunctionListProperty)
                .LoadWith(DesignFmeaElement.FailureListProperty)
                .LoadWith(DesignFmeaElement.SeverityListProperty)
                .LoadWith(DesignFmeaRiskSeverity.ActionListProperty));
        }

        public EntityList<DesignFmeaElement> GetChildrenList(double? id)
        {
            var criteria = this.Query();
            criteria.Where(p => p.TreePId == id);
            // This returns only the direct children of id, ordered by Index, and not the node
            // itself.
            return criteria.OrderBy(c => c.Index).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        public EntityList<DesignFmeaElement> GetListByIds(List<double> femaIds)
        {
            var criteria = this.Query();
            criteria.Where(p => femaIds.Contains(p.Id));
            return criteria.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        public EntityList<DesignFmeaElement> GetByElementIds(List<double> ids)
        {
            // The ids are converted to double? so Contains can compare them against the nullable
            // FmeaElementId. An empty list skips the query and returns a new empty EntityList.
            var idss= ids.ConvertAll(new System.Converter<double, double?>(p=>new double?(p)));
            if(idss.IsNotEmpty())
            {
                return this.Query().Where(p => p.FmeaElementId != null && idss.Contains(p.FmeaElementId)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            }
            return new EntityList<DesignFmeaElement>();
        }
    }
}
