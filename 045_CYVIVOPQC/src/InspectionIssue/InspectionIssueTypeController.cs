/*
 * Runs the search behind InspectionIssueTypeCriterial, filtering issue types by substring and
 * returning one sorted page.
 */
using CYVIVO.Domain;
using System;

namespace CYVIVO.PQC.InspectionIssue
{
    public class InspectionIssueTypeController : DomainController
    {
        public virtual EntityList GetInspectionIssueTypes(InspectionIssueTypeCriterial criterial)
        {
            var query = Query<InspectionIssueType>();

            // Each non-empty field adds a Contains filter, and the filters combine; with Code "A1"
            // and Name empty, only codes containing "A1" match.
            if (!string.IsNullOrEmpty(criterial.Code)) query = query.Where(p => p.Code.Contains(criterial.Code));
            if (!string.IsNullOrEmpty(criterial.Name)) query = query.Where(p => p.Name.Contains(criterial.Name));
            if (!string.IsNullOrEmpty(criterial.Descripe)) query = query.Where(p => p.Descripe.Contains(criterial.Descripe));


            return query.OrderBy(criterial.OrderInfoList).ToList(criterial.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
