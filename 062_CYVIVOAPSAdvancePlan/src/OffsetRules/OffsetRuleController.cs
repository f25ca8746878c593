/*
 * Serves offset rule queries: a paged list filtered by criteria for the list view, a list filtered
 * by factory ids, and a lookup by exact factory, customer and area that OffsetRuleNotDuplicate
 * uses.
 */
using CYVIVO.APS.AdvancePlan;
using CYVIVO.APS.AdvancePlan.OffsetRules;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;

namespace CYVIVO.APS.AdvancePlan.OffsetRules
{
    public class OffsetRuleController : DomainController
    {
        public virtual EntityList GetOffsetRuleList(OffsetRuleCriteria criteria)
        {
            var queryer = Query<OffsetRule>();
            // Each filter applies only when its criterion is set, so empty criteria return every
            // rule, paged.
            if(criteria.FactoryId != null)
            {
                queryer = queryer.Where(p => p.FactoryId == criteria.FactoryId);
            }

            if(criteria.CustomerId != null)
            {
                // The customer filter also keeps rules that have no customer; a search for
                // customer 5 returns the rules for customer 5 plus every rule without a customer.
                queryer = queryer.Where(p => p.CustomerId == criteria.CustomerId || p.CustomerId == null);
            }

            if (!criteria.Area.IsNullOrEmpty())
            {
                queryer = queryer.Where(p => p.Area.Contains(criteria.Area));
            }

            return queryer.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        public virtual EntityList<OffsetRule> GetOffsetRuleList(List<double> factoryIds)
        {
            var queryer = Query<OffsetRule>();
            // A null or empty list applies no factory filter, so every rule is returned.
            if(factoryIds != null && factoryIds.Count > 0)
            {
                queryer = queryer.Where(p => factoryIds.Contains(p.FactoryId));
            }

            return queryer.ToList();
        }

        public virtual OffsetRule GetOffsetRule(double factoryId, double? customerId, string area)
        {
            // All three keys must match exactly; the result is the first match, or null when there
            // is none.
            var queryer = Query<OffsetRule>()
                .Where(p => p.FactoryId == factoryId
                        && p.CustomerId == customerId
                        && p.Area == area);

            return queryer.FirstOrDefault();
        }
    }
}
