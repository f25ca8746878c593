using CYVIVO.Api;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;

namespace CYVIVO.Core.EvtatroTemplates
{
    public class EvtatroPrintTemplateController : DomainController
    {
        /// <summary>
        /// Returns valid templates linked to the given numbering rule, paged. A null or empty
        /// condition means no file name filter.
        /// </summary>
        public virtual EntityList<EvtatroPrintTemplate> GetEvtatroPrintTemplatesByRuleNumberId(PagingInfo page, string condition, double ruleNumberId)
        {
            // The filter on b.RuleId drops rows with no matching link, so the left join acts as an
            // inner join. A template linked to one rule twice appears twice.
            return Query<EvtatroPrintTemplate>()
            .Where(e => e.State == State.Valid)
            .WhereIf(!condition.IsNullOrEmpty(), t => t.FileName.Contains(condition))
            .LeftJoin<NumberRuleInTemplate>((a, b) => a.Id == b.TemplateId)
            .Where((a, b) => b.RuleId == ruleNumberId)
            .ToList(page, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
