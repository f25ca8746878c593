/*
 * Lists stock count rules that match a criteria object. Only the criteria that are set add a
 * condition, so an empty criteria lists every rule. The results come newest first, one page at a
 * time.
 */
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.WMS.INV.Count
{
    public partial class StockCountRuleController
    {
        /// <summary>
        /// 按查询条件取盘点规则
        /// </summary>
        public virtual EntityList<StockCountRule> GetStockCountRules(StockCountRuleCriteria criteria)
        {
            var query = Query<StockCountRule>();
            // Code and Name match by substring, so "01" finds a rule coded "R010".
            if (!string.IsNullOrEmpty(criteria.Code))
                query.Where(p => p.Code.Contains(criteria.Code));
            if (!string.IsNullOrEmpty(criteria.Name))
                query.Where(p => p.Name.Contains(criteria.Name));
            if (criteria.CreateById != null)
                query.Where(p => p.CreateBy == criteria.CreateById.Value);
            // Both date bounds are inclusive, and either one can be set alone to give an
            // open-ended range.
            if (criteria.CreateDate != null && criteria.CreateDate.BeginValue != null)
                query.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue.Value);
            if (criteria.CreateDate != null && criteria.CreateDate.EndValue != null)
                query.Where(p => p.CreateDate <= criteria.CreateDate.EndValue.Value);
            return query.OrderByDescending(p => p.CreateDate).ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
