/*
 * Queries order-area assignment rules in three ways. One returns a paged list filtered by the
 * search criteria. Another returns an unfiltered full list. The third looks up the single rule
 * with an exact field combination, which the duplicate check uses.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.ComponentModel;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.AdvancePlan.OrderAreaAssignRules
{
    public class OrderAreaAssignRuleController : DomainController
    {
        ///<summary>
        /// 订单区域分配规则列表
        ///</summary>
        ///<returns>订单区域分配规则列表</returns>
        public virtual EntityList<OrderAreaAssignRule> GetOrderAreaAssignRuleList(OrderAreaAssignRuleCriteria criteria)
        {
            var queryer = this.Query<OrderAreaAssignRule>();

            // A filter is added only when its criterion is set, so an empty criteria object
            // returns all rules one page at a time.
            if (criteria.FactoryId != null)
                queryer.Where(p => p.FactoryId == criteria.FactoryId);

            if (criteria.ProductModelId != null)
                queryer.Where(p => p.ProductModelId == criteria.ProductModelId || p.ProductModelId == null);

            if (criteria.CustomerId != null)
                queryer.Where(p => p.CustomerId == criteria.CustomerId || p.CustomerId == null);

            // This is a substring match, so a criterion of "A" also matches a stored area
            // containing "AB".
            if (criteria.DeliverArea.IsNotEmpty())
                queryer.Where(p => p.DeliverArea.Contains(criteria.DeliverArea));
            return queryer.ToList(criteria.PagingInfo, new EagerLoadOptions
            {
            }.LoadWithViewProperty());
        }

        ///<summary>
        /// 订单区域分配规则列表
        ///</summary>
        ///<returns>订单区域分配规则列表</returns>
        public virtual EntityList<OrderAreaAssignRule> GetOrderAreaAssignRuleList()
        {
            return this.Query<OrderAreaAssignRule>().ToList();
        }

        /// <summary>
        /// 获取订单区域分配规则
        /// </summary>
        /// <returns></returns>
        public virtual OrderAreaAssignRule GetOrderAreaAssignRule(double? customerId, double factoryId, double? productModelId, string deliverArea, AssignLevel assignLevel)
        {
            // Every field is compared by equality, including a null customer or product model.
            // Only an exact combination is returned, or null when none exists.
            var data = this.Query<OrderAreaAssignRule>()
                .Where(p => p.CustomerId == customerId && p.FactoryId == factoryId && p.ProductModelId == productModelId
                && p.DeliverArea == deliverArea && p.AssignLevel == assignLevel).FirstOrDefault();

            return data;
        }
    }
}
