/*
 * Serves paged lists for the web advance planning page. One method returns the details of a single
 * production order. The other returns unassigned orders filtered by order code, item code and a
 * delivery date range. Both load with view properties, so joined columns such as names and states
 * are filled in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.APS.ProductionOrders;
using System.Data;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Data;
using CYVIVO.Resources;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Items;
using CYVIVO.Common;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Scheduling;

namespace CYVIVO.APS.AdvancePlan.WebAdvancePlans
{
    /// <summary>
    /// Web高级计划
    /// </summary>
    public class WebAPlanController : DomainController
    {
        #region GetDetailsByProductOrderId
        /// <summary>
        /// Filters details on their parent production order id, applies the caller's sort, then
        /// fetches one page. LoadWithViewProperty fills the read-only joined columns such as
        /// ProcessTechName and OrderState.
        /// </summary>
        public virtual EntityList GetDetailsByProductOrderId(double parentId, PagingInfo page, IList<OrderInfo> sort)
        {
            var queryer = DB.Query<NotAssignOrderDetail>().Where(p => p.ProductOrderId == parentId).OrderBy(sort);

            var options = new EagerLoadOptions();
            var report = queryer.ToList(page, options.LoadWithViewProperty());
            return report;
        }
        #endregion

        #region QueryNotAssignOrder
        /// <summary>
        /// Builds the query step by step from the criteria: ordering, then a ProductOrder join,
        /// then optional filters, then one page with view properties loaded.
        /// </summary>
        public virtual EntityList QueryNotAssignOrder(NotAssignOrderCriteria criteria)
        {
            var queryer = DB.Query<NotAssignOrder>();
            queryer.OrderBy(criteria.OrderInfoList);

            queryer.Join<ProductOrder>((n, p) => n.ProductOrderId == p.Id);

            if (!criteria.Code.IsNullOrEmpty())
            {
                // One code value searches two fields, so a match on either the sales number or the
                // order code is enough.
                queryer.Where<ProductOrder>((n, p) => p.SaleNo.Contains(criteria.Code) || p.Code.Contains(criteria.Code));
            }
            if (!criteria.ItemCode.IsNullOrEmpty())
            {
                // The item filter is written as an inner join condition, so orders with no item,
                // or with an item whose code does not contain the text, are left out.
                queryer.Join<Item>((re, it) => re.ItemId == it.Id && it.Code.Contains(criteria.ItemCode));
            }

            // Either end of the delivery range may be missing. Each present end adds an inclusive
            // bound, so a range with only a begin value keeps every order from that date on.
            if (criteria.RequireDelivery != null)
            {
                if (criteria.RequireDelivery.BeginValue.HasValue)
                {
                    queryer.Where<ProductOrder>((n, p) => p.RequireDelivery >= criteria.RequireDelivery.BeginValue);
                }
                if (criteria.RequireDelivery.EndValue.HasValue)
                {
                    queryer.Where<ProductOrder>((n, p) => p.RequireDelivery <= criteria.RequireDelivery.EndValue);
                }
            }

            var options = new EagerLoadOptions();

            var report = queryer.ToList(criteria.PagingInfo, options.LoadWithViewProperty());
            return report;
        }
        #endregion
    }
}
