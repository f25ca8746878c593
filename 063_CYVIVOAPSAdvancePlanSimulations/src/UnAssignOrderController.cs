/*
 * Builds a filtered query over unassigned order view rows, then either counts the matches or loads
 * them, one requested page at a time or all of them. Loaded rows are enriched with two display
 * codes: the top order code and the next scheduling order code. Each code is taken from a row
 * already in memory when possible, and the rest are fetched in one batch from the product order or
 * process tech order controller. The zip methods run the same loads and return the rows as a
 * GZip-compressed string.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CYVIVO.APS.Common;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.APS.AdvancePlan.Simulations.Assign;
using CYVIVO.Core.Common;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    public class UnAssignOrderController : DomainController
    {
        /// <summary>
        /// Starts from the full view-model query and adds one Where per filled-in criterion, so all
        /// criteria combine with AND. A null or empty criterion adds nothing. Text criteria match
        /// as substrings, and the delivery and quantity bounds are inclusive at both ends.
        /// </summary>
        protected virtual IEntityQueryer<APUnAssignOrderViewModel> GetUnAssignOrderQuery(APUnAssignOrderQuery unAssignOrderQuery)
        {
            var query = this.Query<APUnAssignOrderViewModel>();
            if (!string.IsNullOrEmpty(unAssignOrderQuery.ProductOrderCode))
            {
                query = query.Where(y => y.ProductOrderCode.Contains(unAssignOrderQuery.ProductOrderCode));
            }
            if (!string.IsNullOrEmpty(unAssignOrderQuery.ItemCode))
            {
                query = query.Where(y => y.ProductOrderItemCode.Contains(unAssignOrderQuery.ItemCode));
            }
            if (unAssignOrderQuery.RequireDeliveryStart != null)
            {
                query = query.Where(y => y.RequireDelivery >= unAssignOrderQuery.RequireDeliveryStart);
            }
            if (unAssignOrderQuery.RequireDeliveryEnd != null)
            {
                query = query.Where(y => y.RequireDelivery <= unAssignOrderQuery.RequireDeliveryEnd);
            }
            if (unAssignOrderQuery.OrderQtyStart.HasValue)
            {
                query = query.Where(y => y.OrderQty >= unAssignOrderQuery.OrderQtyStart);
            }
            if (unAssignOrderQuery.OrderQtyEnd.HasValue)
            {
                query = query.Where(y => y.OrderQty <= unAssignOrderQuery.OrderQtyEnd);
            }
            if (!string.IsNullOrEmpty(unAssignOrderQuery.SaleCode))
            {
                query = query.Where(p => p.SaleNo.Contains(unAssignOrderQuery.SaleCode));
            }
            if (unAssignOrderQuery.OrderType.HasValue)
            {
                query = query.Where(y => y.OrderType == unAssignOrderQuery.OrderType);
            }
            if (unAssignOrderQuery.RealStatus.HasValue)
            {
                query = query.Where(y => y.RealStatus == unAssignOrderQuery.RealStatus);
            }
            // Only null skips this filter. A non-null id list, even an empty one, adds a condition
            // that ExpressionEx builds from the list and the named property.
            if (unAssignOrderQuery.ProcessTechIds != null)
            {
                var processTechIdExpression = ExpressionEx.CreateContainsExpression<APUnAssignOrderViewModel>(
                    unAssignOrderQuery.ProcessTechIds, "x", "ProcessTechId"
                );
                query = query.Where(processTechIdExpression);
            }
            if (!string.IsNullOrEmpty(unAssignOrderQuery.Territoriality))
            {
                query = query.Where(y => y.OrderArea.Contains(unAssignOrderQuery.Territoriality));
            }

            if (unAssignOrderQuery.CustomerIds != null)
            {
                var customerIdExpression = ExpressionEx.CreateContainsExpression<APUnAssignOrderViewModel>(
                     unAssignOrderQuery.CustomerIds, "x", "CustomerId"
                );
                query = query.Where(customerIdExpression);
            }
            query.Where(p => p.OrderState == 0 && p.UnArrageQty > 0 && p.SuggestStart == null);



            return query;
        }

        public virtual int GetUnAssignOrderCount(APUnAssignOrderQuery unAssignOrderQuery)
        {
            // A null queryer yields zero instead of a call on null.
            var queryer = GetUnAssignOrderQuery(unAssignOrderQuery);
            if (queryer == null)
                return 0;
            return queryer.Count();
        }

        public virtual EntityList<APUnAssignOrderViewModel> GetUnAssignOrder(APUnAssignOrderQuery unAssignOrderQuery, CYVIVO.PagingInfo pagInfo)
        {
            var queryer = GetUnAssignOrderQuery(unAssignOrderQuery);
            if (queryer == null)
                return new EntityList<APUnAssignOrderViewModel>();

            // The paging info decides which slice of the sorted query is loaded, and the code
            // lookups below see only that slice.
            var pdList = queryer.OrderBy(p => p.RequireDelivery).OrderByDescending(p => p.Id).ToList(pagInfo);
            // Collects the distinct top order ids referenced by the loaded rows.
            var topOderIds = pdList.Where(p => p.TopOrderId.HasValue).Select(p => p.TopOrderId.Value).Distinct().ToList();
            var dicTopOrderIds = topOderIds.ToDictionary(p => p);
            // A loaded row whose own ProductOrderId equals one of those top ids already carries
            // that order's code, so its ProductOrderCode is used directly. When several rows share
            // the id, the first one wins.
            var topCodeDic = pdList.Where(p => dicTopOrderIds.ContainsKey(p.ProductOrderId)).GroupBy(p => p.ProductOrderId).ToDictionary(p => p.Key, p => p.First().ProductOrderCode);
            // Only ids not resolved in memory go to ProductOrderController. Its results, as Id and
            // Value pairs, are added to the same map.
            topOderIds = topOderIds.Where(p => !topCodeDic.ContainsKey(p)).ToList();
            var allTopCodeIds = AppRuntime.Service.Resolve<ProductionOrders.ProductOrderController>().GetSimpleProductOrderList(topOderIds);
            foreach (var id in allTopCodeIds)
                topCodeDic.Add(id.Id, id.Value);

            var nextPtOrderIds = pdList.Where(p => p.NextSchedulingOrderId.HasValue).Select(p => p.NextSchedulingOrderId.Value).Distinct().ToList();
            var dicPtOrderIds = nextPtOrderIds.ToDictionary(p => p);
            // Same two-step lookup for next scheduling order ids: a loaded row whose Id matches
            // supplies its Code, and the remaining ids are fetched from
            // ProcessTechOrderController.
            var ptOrderDic = pdList.Where(p => dicPtOrderIds.ContainsKey(p.Id)).GroupBy(p => p.Id).ToDictionary(p => p.Key, p => p.First().Code);
            nextPtOrderIds = nextPtOrderIds.Where(p => !ptOrderDic.ContainsKey(p)).ToList();
            var allPtOrderIds = AppRuntime.Service.Resolve<ProcessTechOrders.ProcessTechOrderController>().GetTechOrderCodeList(nextPtOrderIds);
            foreach (var id in allPtOrderIds)
                ptOrderDic.Add(id.Id, id.Value);
            // A row whose referenced id found no code keeps its existing TopOrderCode or
            // NextSchedulingOrderCode.
            pdList.ForEach(x =>
            {
                if (x.TopOrderId.HasValue && topCodeDic.ContainsKey(x.TopOrderId.Value))
                    x.TopOrderCode = topCodeDic[x.TopOrderId.Value];
                if (x.NextSchedulingOrderId.HasValue && ptOrderDic.ContainsKey(x.NextSchedulingOrderId.Value))
                    x.NextSchedulingOrderCode = ptOrderDic[x.NextSchedulingOrderId.Value];

            });
            return pdList;
        }

        public virtual EntityList<APUnAssignOrderViewModel> GetUnAssignOrder(APUnAssignOrderQuery unAssignOrderQuery)
        {
            var queryer = GetUnAssignOrderQuery(unAssignOrderQuery);
            if (queryer == null)
                return new EntityList<APUnAssignOrderViewModel>();

            // Loads every match in pages of 100000 rows rather than in a single call.
            int totalCount = queryer.Count();
            // Ceiling division: 250000 matches give 2 full pages plus a remainder of 50000, so
            // pageCount becomes 3. Zero matches give 0 pages, the loop never runs, and the result
            // is an empty list.
            int pageCount = totalCount / 100000;
            if (totalCount % 100000 != 0)
            {
                pageCount++;
            }
            var ls = new EntityList<APUnAssignOrderViewModel>();
            for (int i = 1; i <= pageCount; i++)
            {
                // PageNumber counts from 1 here, matching the loop start.
                CYVIVO.PagingInfo pagInfo = new CYVIVO.PagingInfo() { PageNumber = i, PageSize = 100000 };

                var pts = queryer.OrderBy(p => p.RequireDelivery).OrderByDescending(p => p.Id).ToList(pagInfo);
                ls.AddRange(pts);
            }
            // The code enrichment repeats the paged overload's logic, but over every loaded row.
            var topOderIds = ls.Where(p => p.TopOrderId.HasValue).Select(p => p.TopOrderId.Value).Distinct().ToList();
            var dicTopOrderIds = topOderIds.ToDictionary(p => p);
            var topCodeDic = ls.Where(p => dicTopOrderIds.ContainsKey(p.ProductOrderId)).GroupBy(p => p.ProductOrderId).ToDictionary(p => p.Key, p => p.First().ProductOrderCode);
            topOderIds = topOderIds.Where(p => !topCodeDic.ContainsKey(p)).ToList();
            var allTopCodeIds = AppRuntime.Service.Resolve<ProductionOrders.ProductOrderController>().GetSimpleProductOrderList(topOderIds);
            foreach (var id in allTopCodeIds)
                topCodeDic.Add(id.Id, id.Value);

            var nextPtOrderIds = ls.Where(p => p.NextSchedulingOrderId.HasValue).Select(p => p.NextSchedulingOrderId.Value).Distinct().ToList();
            var dicPtOrderIds = nextPtOrderIds.ToDictionary(p => p);
            var ptOrderDic = ls.Where(p => dicPtOrderIds.ContainsKey(p.Id)).GroupBy(p => p.Id).ToDictionary(p => p.Key, p => p.First().Code);
            nextPtOrderIds = nextPtOrderIds.Where(p => !ptOrderDic.ContainsKey(p)).ToList();
            var allPtOrderIds = AppRuntime.Service.Resolve<ProcessTechOrders.ProcessTechOrderController>().GetTechOrderCodeList(nextPtOrderIds);
            foreach (var id in allPtOrderIds)
                ptOrderDic.Add(id.Id, id.Value);
            ls.ForEach(x =>
            {
                if (x.TopOrderId.HasValue && topCodeDic.ContainsKey(x.TopOrderId.Value))
                    x.TopOrderCode = topCodeDic[x.TopOrderId.Value];
                if (x.NextSchedulingOrderId.HasValue && ptOrderDic.ContainsKey(x.NextSchedulingOrderId.Value))
                    x.NextSchedulingOrderCode = ptOrderDic[x.NextSchedulingOrderId.Value];

            });
            return ls;
        }



        public virtual string GetZipUnAssignOrder(APUnAssignOrderQuery unAssignOrderQuery, CYVIVO.PagingInfo pagInfo)
        {
            var result = GetUnAssignOrder(unAssignOrderQuery, pagInfo);
            // Converts the entity list to a plain list and compresses it into a string with
            // ZipHelper. Only the requested page is included.
            var str = APS.Common.Tools.ZipHelper.GZipCompressString(result.ToList());
            return str;
        }

        public virtual string GetZipUnAssignOrder(APUnAssignOrderQuery unAssignOrderQuery)
        {
            // Compresses the full unpaged result, so its size grows with the total number of
            // matches.
            var result = GetUnAssignOrder(unAssignOrderQuery);
            var str = APS.Common.Tools.ZipHelper.GZipCompressString(result.ToList());
            return str;
        }



    }
}
