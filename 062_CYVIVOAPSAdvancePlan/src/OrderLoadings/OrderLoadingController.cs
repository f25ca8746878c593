/*
 * Reads, pages, compresses and deletes order-loading rows, and clears the scheduling assignment of
 * product orders. The loading queries reach the product order through two joins: loading to
 * process tech order by ProcessTechOrderId, then process tech order to product order by
 * ProductOrderId. They filter on the product order's factory or on order states. ClearAssignOrder
 * resets orders in memory, rejects reviewed ones, then deletes loadings and saves both order lists
 * in one transaction.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Domain;
using CYVIVO.Services;
using System;
using System.Linq;

using System.Collections.Generic;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Data.Transaction;
using System.Data;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Tools;
using CYVIVO.Data;

namespace CYVIVO.APS.AdvancePlan.OrderLoadings
{
    /// <summary>
    /// 生产订单负载控制器
    /// </summary>
    public class OrderLoadingController : DomainController
    {
        /// <summary>
        /// A row passes when its product order's factory is in faIds and its process tech order's
        /// suggested window overlaps the requested one. For a window of day 10 to day 20, an order
        /// suggested for day 5 to day 12 passes (5 &lt;= 20 and 12 &gt;= 10). An order suggested
        /// for day 21 to day 25 fails.
        /// </summary>
        protected virtual IEntityQueryer<OrderLoading> GetOrderLoadingQuery(List<double> faIds,DateTime startTime,DateTime endTime)
        {
            // FactoryId is nullable, so the ids are widened to double? so that Contains compares
            // like types. A null faIds throws here.
            List<double?> facotryIds = faIds.Select(p => (double?)p).ToList();
            var query = Query<OrderLoading>()
                .Join<ProcessTechOrder>((a,b)=>a.ProcessTechOrderId==b.Id)
                .Join<ProcessTechOrder,ProductOrder>((b,c)=>b.ProductOrderId==c.Id)
                .Where<ProcessTechOrder,ProductOrder>((a,b,c)=>facotryIds.Contains(c.FactoryId) && b.SuggestStart<=endTime && b.SuggestEnd>=startTime);
                return query;
        }
        /// <summary>
        /// Counts the very query that GetOrderLoadingList pages, so the count and the pages agree
        /// for the same arguments.
        /// </summary>
        public virtual int GetOrderLoadingCount(List<double> faIds,DateTime startTime,DateTime endTime)
        {
            var query=GetOrderLoadingQuery(faIds,startTime,endTime);
            var ret = query.Count();
            return ret;
        }
        public virtual List<OrderLoadingInfo> GetOrderLoadingList(List<double> faIds,DateTime startTime,DateTime endTime,PagingInfo pageInfo)
        {
            List<OrderLoadingInfo> ret = null;
            var query=GetOrderLoadingQuery(faIds,startTime,endTime);
            // Without paging, all rows return in no set order. With paging, rows are ordered by Id
            // first so that consecutive pages neither overlap nor skip rows. Both branches project
            // the same seven columns into OrderLoadingInfo.
            if(pageInfo==null)
                ret = query.Select(p => new
                {
                    Id = p.Id,
                    ProcessTechOrderId = p.ProcessTechOrderId,
                    LoadingDate = p.LoadingDate,
                    LoadingValue = p.LoadingValue,
                    ResourceGroupId = p.ResourceGroupId,
                    SubResourceId = p.SubResourceId,
                    PlanAmount = p.PlanAmount
                }).ToList<OrderLoadingInfo>(null).ToList();
            else 
                ret = query.OrderBy(p=>p.Id).Select(p => new
                {
                    Id = p.Id,
                    ProcessTechOrderId = p.ProcessTechOrderId,
                    LoadingDate = p.LoadingDate,
                    LoadingValue = p.LoadingValue,
                    ResourceGroupId = p.ResourceGroupId,
                    SubResourceId = p.SubResourceId,
                    PlanAmount = p.PlanAmount
                }).ToList<OrderLoadingInfo>(pageInfo).ToList();
            return ret;
        }
        public virtual string GetZipOrderLoadingList(List<double> faIds, DateTime startTime, DateTime endTime,PagingInfo pageInfo)
        {
            var list = GetOrderLoadingList(faIds,startTime,endTime,pageInfo);
            string ret = ZipHelper.GZipCompressString(list);
            return ret;
        }
        public virtual void ClearAssignOrder(List<double> poIds)
        {
            var poOrders = AppRuntime.Service.Resolve<ProductOrderController>().GetProductOrders(poIds);
            poOrders.ForEach(p=>
            {
                p.SuggestStart = null;
                p.SuggestEnd = null;
                p.AssignBasis = string.Empty;
                p.AssignDate = null;
                p.AssignUserId = null;
            });
            // This check runs after the fields are cleared but before anything is saved. A
            // business-reviewed order therefore aborts the whole call with nothing written, and
            // the message lists every such order code.
            var reviewPoOrders = poOrders.Where(p => p.ReviewStatus == ReviewStatus.Business).ToList();
            if(reviewPoOrders.Count>0)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("生产订单编号[{0}]已经评审!".L10nFormat(string.Join(",", reviewPoOrders.Select(p => p.Code))));

            }
            var ptOrders = AppRuntime.Service.Resolve<ProcessTechOrderController>().GetTechOrderListByOrderIds(poIds);
            ptOrders.ForEach(p=>
            {
                p.SuggestStart = null;
                p.SuggestEnd = null;
                p.ResourceGroupId = null;
            });
            var ptOrderIds = ptOrders.Select(p => p.Id).ToList();
            // Deleting loadings and saving both order lists share one transaction that only
            // Complete commits. An exception before Complete leaves the scope uncommitted.
            using (var tran = DbAccesserFactory.TransactionScope(ApsAdvancePlanCoreEntityDataProvider.ConnectionStringName))
            {
                DeleteOrderLoading(ptOrderIds);
                RepositoryFactory.Save(ptOrders);
                RepositoryFactory.Save(poOrders);
                tran.Complete();
            }
        }
        public virtual void DeleteOrderLoading(List<double> ptOrderIds)
        {
            // Passes 1000 as a size to SplitDataExecute. Its lambda receives a collection p of ids
            // and deletes each loading whose ProcessTechOrderId is in p.
            ptOrderIds.SplitDataExecute(p =>
            {
                DB.Delete<OrderLoading>().Where(c => p.Contains(c.ProcessTechOrderId)).Execute();
            }, 1000);
        }
        public virtual CYVIVO.Domain.EntityList<OrderLoading> GetOrderLoadingsBySubResId(double subResId)
        {
            // Returns full loading entities for this sub resource. It excludes any whose process
            // tech order is in Department state, or whose product order is in WorkCenter,
            // Department or Business state.
            var orderList = this.Query<OrderLoading>().Join<ProcessTechOrder>((x, y) => x.ProcessTechOrderId == y.Id)
                .Join<ProcessTechOrder, ProductOrder>((xx, yy) => xx.ProductOrderId == yy.Id)
                .Where<ProcessTechOrder, ProductOrder>((p1, p2, p3) =>
                    //副资源
                    p1.SubResourceId != null && p1.SubResourceId == subResId
                     && (p2.OrderState!=ProcessTechOrderState.Department)
                    && (p3.OrderState != ProductOrderState.WorkCenter && p3.OrderState != ProductOrderState.Department && p3.OrderState != ProductOrderState.Business))
                .ToList();
            return orderList;
        }
    }
}
