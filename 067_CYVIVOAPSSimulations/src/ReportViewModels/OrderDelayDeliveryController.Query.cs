/*
 * Builds the queries behind the delayed-delivery order report. GetQueryerByCriteria narrows the
 * report view with optional text and date-range filters, can keep only orders that have been
 * arranged, and sorts the result by promise date. GetExistsArrangeOrders links orders through
 * process tech orders and plan task details to plan tasks, filters them with the caller's
 * expression, and returns each order's overall planned time window.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace CYVIVO.APS.Simulations.ReportViewModels
{
    public partial class OrderDelayDeliveryController
    {
        /// <summary>
        /// 按查询条件构造订单延期报表的查询
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        protected virtual IEntityQueryer<OrderDelayDeliveryViewModel> GetQueryerByCriteria(OrderDelayDeliveryCriteria criteria)
        {
            // Each filter below is added only when its criterion is set, so criteria with nothing
            // set leave the query unfiltered.
            var query = Query<OrderDelayDeliveryViewModel>();
            // Text filters match substrings, so a code criterion of "12" also matches "A123".
            if (!string.IsNullOrEmpty(criteria.ProductOrderCode))
                query = query.Where(p => p.ProductOrderCode.Contains(criteria.ProductOrderCode));
            if (!string.IsNullOrEmpty(criteria.ItemCode))
                query = query.Where(p => p.ItemCode.Contains(criteria.ItemCode));
            if (!string.IsNullOrEmpty(criteria.SalesOrderCode))
                query = query.Where(p => p.SaleOrderCode.Contains(criteria.SalesOrderCode));
            if (!string.IsNullOrEmpty(criteria.CustomerName))
                query = query.Where(p => p.CustomerName.Contains(criteria.CustomerName));

            // Range bounds are inclusive and each end applies on its own; a range with only
            // BeginValue has no upper limit.
            var promise = criteria.PromiseDeliveryRange;
            if (promise != null && promise.BeginValue.HasValue)
                query = query.Where(p => p.PromiseDelivery >= promise.BeginValue.Value);
            if (promise != null && promise.EndValue.HasValue)
                query = query.Where(p => p.PromiseDelivery <= promise.EndValue.Value);
            var require = criteria.RequireDeliveryRange;
            if (require != null && require.BeginValue.HasValue)
                query = query.Where(p => p.RequireDelivery >= require.BeginValue.Value);
            if (require != null && require.EndValue.HasValue)
                query = query.Where(p => p.RequireDelivery <= require.EndValue.Value);

            //只查已排产（有已排的制程工艺单）的订单
            if (criteria.IsScheduled)
            {
                // An order is kept when at least one of its process tech orders has a state other
                // than UNARRANGE. Orders whose tech orders are all unarranged are dropped.
                query = query.Exists<ProcessTechOrder>((o, t) => t.Where(p => p.ProductOrderId == o.Id && p.OrderState != ProcessTechOrderState.UNARRANGE));
            }
            return query.OrderBy(p => p.PromiseDelivery);
        }

        /// <summary>
        /// 获取已排产（有计划任务）的订单及其排产起止时间
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        private IList<ProcessTechItemTimeModel> GetExistsArrangeOrders(Expression<Func<ProductOrder, bool>> exp)
        {
            // Grouping by order ID gives one row per order, with the earliest task start and the
            // latest task end. For example, tasks running 1–3 and 2–5 give a window of 1 to 5.
            var list = Query<ProductOrder>()
                        .Join<ProcessTechOrder>((x, y) => x.Id == y.ProductOrderId)
                        .Join<ProcessTechOrder, PlanTaskDetail>((x, y) => x.Id == y.ProcessTechTaskId)
                        .Join<PlanTaskDetail, PlanTask>((x, y) => x.PlanTaskId == y.Id)
                        .Where(exp)
                        .GroupBy(x => x.Id)
                        .Select<PlanTask>((e, w) => new
                        {
                            Id = e.Id,
                            StartTime = FunctionExtension.MIN(w.StartTime),
                            EndTime = FunctionExtension.MAX(w.EndTime),
                        }).ToList<ProcessTechItemTimeModel>();
            return list;
        }
    }
}
