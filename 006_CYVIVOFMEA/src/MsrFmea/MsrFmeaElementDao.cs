/*
 * Reads MsrFmeaElement rows by FMEA element id, by tree position, by row ids or by element ids.
 * Each query loads view properties, and the tree queries sort by Index.
 */
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.FMEA.MsrFmea
{
	public class MsrFmeaElementDao : BaseDao<MsrFmeaElement>
	{
        /// <summary>
        /// Matches FmeaElementId, the link to the FMEA element, not the row's own Id. Only the
        /// first match is returned.
        /// </summary>
        public MsrFmeaElement GetMsrFmeaElement(double fmeaElementId)
        {
            return Query()
                .Where(c => c.FmeaElementId == fmeaElementId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// Here fmeaElementId is compared with Id and TreePId, so it acts as a row id of this
        /// table. For example, GetList(5, 12) returns row 5, row 12 and every row whose TreePId is
        /// 12, ordered by Index. GetList(5, 12, false) leaves out row 12.
        /// </summary>
        public EntityList<MsrFmeaElement> GetList(double? TreePId,double fmeaElementId, bool inSelf = true)
        {
            var queryer = Query();
            if (inSelf)
            {
                if (TreePId == null)
                    queryer.Where(p => p.TreePId == fmeaElementId || p.Id == fmeaElementId);
                else
                    queryer.Where(p => p.Id == TreePId || p.TreePId == fmeaElementId || p.Id == fmeaElementId);
            }
            else
            {
                if (TreePId == null)
                    queryer.Where(p => p.TreePId == fmeaElementId);
                else
                    queryer.Where(p => p.Id == TreePId || p.TreePId == fmeaElementId);

            }
            return queryer.OrderBy(c => c.Index).ToList(new EagerLoadOptions().LoadWithViewProperty());
        }
        /// <summary>
        /// Returns direct children only, not deeper descendants.
        /// </summary>
        public EntityList<MsrFmeaElement> GetChildrenList(double? id)
        {
            var queryer = Query();
            queryer.Where(p => p.TreePId == id);
            return queryer.OrderBy(c => c.Index).ToList(new EagerLoadOptions().LoadWithViewProperty());
        }
        public EntityList<MsrFmeaElement> GetListByIds(List<double> ids)
        {
            var queryer = Query();

            return queryer.Where(p => ids.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWithViewProperty());
        }
        public EntityList<MsrFmeaElement> GetByElementIds(List<double> ids)
        {
            var queryer = Query();

            // The ids are converted to double? for the Contains test against FmeaElementId. An
            // empty list returns a new empty EntityList without running a query.
            var idss=ids.ConvertAll<double?>(p => p);
            if (idss.IsNotEmpty())
                return queryer.Where(p => idss.Contains(p.FmeaElementId)).ToList(new EagerLoadOptions().LoadWithViewProperty());
            else
                return new EntityList<MsrFmeaElement>();
        }

        /// <summary>
        /// Uses the same filter as GetList with inSelf true, and also loads features, functions,
        /// failures, severities and each severity's actions in the same call.
        /// </summary>
        public EntityList<MsrFmeaElement> GetExperienceList(double? TreePId, double fmeaElementId)
        {
            var queryer = Query();
            if (TreePId == null)
                queryer.Where(p => p.TreePId == fmeaElementId || p.Id == fmeaElementId);
            else
                queryer.Where(p => p.Id == TreePId || p.TreePId == fmeaElementId || p.Id == fmeaElementId);
            return queryer.OrderBy(c => c.Index).ToList(new EagerLoadOptions().LoadWithViewProperty()
                .LoadWith(MsrFmeaElement.FeatureListProperty)
                .LoadWith(MsrFmeaElement.FunctionListProperty)
                .LoadWith(MsrFmeaElement.FailureListProperty)
                .LoadWith(MsrFmeaElement.SeverityListProperty)
                .LoadWith(MsrFmeaRiskSeverity.ActionListProperty));
        }
    }
}
