/*
 * Reads plan data for scheduling up to a deadline, using the query builder inherited from BaseDao.
 * The supply query starts from production orders and returns one row per order, keeping orders
 * inside a date window that runs from one year ago to the deadline. The demand query starts from
 * plan task details and returns one row per detail, carrying its process tech order and production
 * order. Both build the query, turn the rows into the target type through ToList with a null
 * paging argument, and then copy the result into a new List.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProductionOrders.ViewModels;
using CYVIVO.Core.Common.Dao;
using CYVIVO.Domain;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    public class PlanTaskDao : BaseDao<PlanTask>
    {
        /// <summary>
        /// AvailableQty is the order's own Qty, not a sum over its tasks, because Qty is one of the
        /// grouping keys. SuggestDate is the largest SuggestEnd among the order's process tech
        /// orders, and PlanDate the largest EndTime among the linked plan tasks.
        /// </summary>
        public virtual List<SupplyProductOrderInfo> GetSupplyProductPlanInfos(DateTime deadline)
        {
            // Lower bound of the window, taken from local time at the moment of the call. For
            // example, a call at noon starts the window at noon on the same day one year earlier.
            var tmpStart = DateTime.Now.AddYears(-1);
            // Used below as an exclusion set: orders in any of these four states never appear in
            // the supply result.
            var unStateList = new List<ProductOrderState>
            {
                ProductOrderState.UnCompleted,ProductOrderState.Completed,
                ProductOrderState.Approved,ProductOrderState.InExecution
            };
            // The inner join drops orders that have no process tech order. The two left joins keep
            // orders that have no plan task detail or plan task, and the plan task columns are
            // null on those rows.
            var queryer = DB.Query<ProductOrder>()
                         .Join<ProcessTechOrder>((a, b) => a.Id == b.ProductOrderId)
                         .LeftJoin<ProcessTechOrder, PlanTaskDetail>((b, c) => b.Id == c.ProcessTechTaskId)
                         .LeftJoin<PlanTaskDetail, PlanTask>((c, d) => c.PlanTaskId == d.Id);
            // Here p is the production order and q the plan task. A joined row passes when the
            // order is not in an excluded state, the task is not accepted or is missing (null
            // Status), and either the order's SuggestStart or the task's StartTime lies
            // inclusively within the window. The filter runs per joined row before grouping, so
            // one qualifying task is enough to include the order.
            return queryer.Where<PlanTask>((p, q) =>
                    (!unStateList.Contains(p.OrderState) && (q.Status != TaskPlanStatus.Accept || q.Status == null)) &&
                    (
                        (p.SuggestStart >= tmpStart && p.SuggestStart <= deadline) ||
                        (q.StartTime >= tmpStart && q.StartTime <= deadline))
            ).GroupBy(a => new
            {
                    Id = a.Id,
                    ItemId = a.ItemId,
                    PromiseDelivery = a.PromiseDelivery,
                    Qty = a.Qty,
                    SaleNo = a.SaleNo,
                    Code = a.Code,
                    Priority = a.Priority,
                    ItemExtProp = a.ItemExtProp,
                    ItemExtPropName = a.ItemExtPropName
                })
                .Select<ProcessTechOrder, PlanTask>((a,b,c)=>new { SupplyId = a.Id, ItemId = a.ItemId,SuggestDate=b.SuggestEnd.MAX(), PromiseDelivery = a.PromiseDelivery,PlanDate=c.EndTime.MAX(), AvailableQty = a.Qty , SpecialNo=a.SaleNo, SourceOrder=a.Code
                ,Priority=a.Priority, ItemExtProp = a.ItemExtProp, ItemExtPropName =  a.ItemExtPropName})
                .ToList<SupplyProductOrderInfo>((PagingInfo)null).ToList();
        }

        /// <summary>
        /// 生产计划需求：开始时间不晚于截止时间、未接收的计划任务明细，每条明细一行（连同制程工艺单与生产订单）
        /// </summary>
        public virtual List<DemandInfo> GetDemandProductPlanInfos(DateTime deadline)
        {
            // All three joins are inner, so a detail is dropped unless it has a plan task, a
            // process tech order, and a production order behind that.
            var queryer = DB.Query<PlanTaskDetail>()
                         .Join<PlanTask>((a, b) => a.PlanTaskId == b.Id)
                         .Join<ProcessTechOrder>((a, c) => a.ProcessTechTaskId == c.Id)
                         .Join<ProcessTechOrder, ProductOrder>((c, d) => c.ProductOrderId == d.Id);
            // Only the plan task is filtered here: its start must be no later than the deadline,
            // with no lower bound, and its status must not be Accept. In the Select, a is the
            // detail, b the plan task, c the process tech order and d the production order.
            // ProductId therefore comes from the order's item and ItemId from the process tech
            // order's item.
            return queryer.Where<PlanTask>((p, q) => q.StartTime <= deadline && q.Status != TaskPlanStatus.Accept)
                .Select<PlanTask, ProcessTechOrder, ProductOrder>((a, b, c, d) => new
                {
                    ProductId = d.ItemId,
                    ProductExtProp = d.ItemExtProp,
                    ProductExtPropName = d.ItemExtPropName,
                    ItemId = c.ProcessTechItemId,
                    ItemExtProp = c.ItemExtProp,
                    ItemExtPropName = c.ItemExtPropName,
                    RouteId = c.ProcessTechRouteId,
                    FactoryId = d.FactoryId,
                    CustomerId = d.CustomerId,
                    SaleCode = d.SaleNo,
                    OrderID = d.Id,
                    OrderCode = d.Code,
                    TechOrderId = c.Id,
                    TechOrderCode = c.Code,
                    PlanID = b.Id,
                    PlanCode = b.PlanNo,
                    PlanTaskDetailId = a.Id,
                    PlanAmount = a.PlanAmount,
                    RequireStartDate = b.StartTime,
                    RequireEndDate = b.EndTime,
                    Delivery = d.PromiseDelivery
                })
                .ToList<DemandInfo>((PagingInfo)null).ToList();
        }
    }
}
