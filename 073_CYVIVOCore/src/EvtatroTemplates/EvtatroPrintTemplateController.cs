/*
 * Queries valid print templates for paged lists. One query filters by a number rule through
 * NumberRuleInTemplate links and the other by entity type. Both optionally keep only file names
 * containing a search text, and both eager-load view properties.
 */
using CYVIVO.Api;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;

namespace CYVIVO.Core.EvtatroTemplates
{
    public class EvtatroPrintTemplateController : DomainController
    {
        /// <summary>
        /// Templates are joined to NumberRuleInTemplate on TemplateId and kept only where the
        /// linked RuleId equals ruleNumberId. A null or empty condition skips the file name filter.
        /// </summary>
        public virtual EntityList<EvtatroPrintTemplate> GetEvtatroPrintTemplatesByRuleNumberId(PagingInfo page, string condition, double ruleNumberId)
        {
            return Query<EvtatroPrintTemplate>()
            .Where(e => e.State == State.Valid)
            .WhereIf(!condition.IsNullOrEmpty(), t => t.FileName.Contains(condition))
            .LeftJoin<NumberRuleInTemplate>((a, b) => a.Id == b.TemplateId)
            .Where((a, b) => b.RuleId == ruleNumberId)
            .ToList(page, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 取有效的序列号标签模板：实体类型为空时不按它筛选，按文件名模糊查询、分页
        /// </summary>
        public virtual EntityList<EvtatroPrintTemplate> GetSnPrintTemplates(string entityType, PagingInfo page, string condition)
        {
            return Query<EvtatroPrintTemplate>()
            .Where(e => e.State == State.Valid)
            .WhereIf(!entityType.IsNullOrEmpty(), t => t.EntityType == entityType)
            .WhereIf(!condition.IsNullOrEmpty(), t => t.FileName.Contains(condition))
            .ToList(page, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
