/*
 * Builds the order delay report by first fetching one page of order rows from the criteria. For
 * the orders on that page it runs id-filtered queries: plan start and end times, end-node planned
 * amounts, any arranged tasks, daily schedule output and end-node resource tasks. Each row then
 * gets its plan times, delayed days, planning state, production state, actual quantity and delay
 * rate. The calendar pool's window comes from the criteria's two delivery ranges and must be
 * loaded before GetDelayRate asks it for work hours. GetDelayRate issues one more query for each
 * task that straddles the promise date.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Scheduling.DailySchedules;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.APS.Simulations.ReportViewModels
{
    public partial class OrderDelayDeliveryController : DomainController
    {
        /// <summary>
        /// 获取订单延期报表数据
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList GetOrderDelayDeliveryList(OrderDelayDeliveryCriteria criteria)
        {
            // The query is built from the criteria before paging. The row Ids it yields are
            // product order ids, and they filter every follow-up query.
            IEntityQueryer<OrderDelayDeliveryViewModel> query = GetQueryerByCriteria(criteria);

            //从条件中获取要取工况的时间
            var calendarPooStartTime = GetCalendarPooBeginTime(criteria);
            var calendarPooEndTime = GetCalendarPooEndTime(criteria);

            //计算出延期天数与延期率
            EntityList<OrderDelayDeliveryViewModel> result = query.ToList<OrderDelayDeliveryViewModel>(criteria.PagingInfo);

            //获取生产订单 id 集合，用于查排产状态
            List<double> orderIds = result.Select(p => p.Id).Distinct().ToList();
            // An empty page returns here, so none of the id-filtered queries run with an empty id
            // list.
            if (orderIds.Count == 0) return result;
            //创建in的查询条件
            var orderInExpression = ExpressionEx.CreateContainsExpression<ProductOrder>(orderIds, "x", "Id");
            //查生产完成时间
            IList<ProcessTechItemTimeModel> summaryOrderTimeList = GetSummaryOrderTime(orderInExpression);
            //查排产时间
            IList<ProcessTechItemTimeModel> existsArrangeOrders = GetExistsArrangeOrders(orderInExpression);
            //查排完产
            IList<ProcessLastTechItemAmountModel> summaryLastProceTechAmountList = GetSummaryLastOrderAmount(orderInExpression);
            //查生产状态
            List<ProcessTechDailyModel> planSchedules = GetPlanSchedules(orderIds);
            List<ResourceCalendarModel> resourceCalendarModels = GetResourceCalendarModels(orderIds);
            // The pool spans the earliest begin and latest end of the two delivery ranges. With no
            // bounds set, it spans DateTime.MinValue to DateTime.MaxValue.
            var calendarPool = new CalendarPool(calendarPooStartTime, calendarPooEndTime);
            calendarPool.Load();
            for (int i = 0; i < result.Count; i++)
            {
                var item = result[i];
                // Each lookup is a linear search over the prefetched lists, once per row.
                var arrange = summaryOrderTimeList.FirstOrDefault(x => x.Id == item.Id);
                if (arrange != null)
                {
                    item.PlanTimeBegin = arrange.StartTime;
                    item.PlanTimeEnd = arrange.EndTime;

                    // Delay is whole days, truncated by TimeSpan.Days. A plan end 1 day 20 hours
                    // after the promise gives 1, and an equal end gives 0. Rows finishing earlier
                    // keep their default.
                    if (item.PlanTimeEnd >= item.PromiseDelivery)
                    {
                        item.DelayedDays = (item.PlanTimeEnd.Value - item.PromiseDelivery).Days;
                    }
                }
                // An end-node planned amount at least the order quantity means fully planned. A
                // smaller end-node amount, or only other arranged tasks, means partially planned.
                // Nothing found means unplanned.
                var arrangeLast = summaryLastProceTechAmountList.FirstOrDefault(x => x.Id == item.Id);
                if (arrangeLast != null)
                {
                    item.PlanQuantity = arrangeLast.Quantity;
                    if (item.PlanQuantity >= item.Quantity)
                    {
                        item.PlanState = "已排产".L10N();
                    }
                    else
                    {
                        item.PlanState = "部分排产".L10N();
                    }
                }
                else
                {
                    var arrangePart = existsArrangeOrders.FirstOrDefault(x => x.Id == item.Id);
                    if (arrangePart != null)
                    {
                        item.PlanState = "部分排产".L10N();
                    }
                    else
                    {
                        item.PlanState = "未排产".L10N();
                    }
                }
                // Any daily schedule row for the order marks it as in production; the completion
                // check below can still override this.
                var product = planSchedules.FirstOrDefault(x => x.ProductOrderId == item.Id);

                if (product != null)
                {
                    item.OrderState = "生产中".L10N();
                }
                else
                {
                    item.OrderState = "未生产".L10N();
                }

                //根据完成状态更新订单状态
                decimal? sums = planSchedules.Where(x => x.ProductOrderId == item.Id && x.NextProceTechTaskId.HasValue == false).Sum(x => x.ActualQuantity);
                // Only last-process rows (no next process) are summed, so output of earlier steps
                // never counts. Example: last-step rows of 40 and 60 against a PlanQuantity of 100
                // give ActualQuantity 100 and the completed state. A zero sum leaves
                // ActualQuantity untouched.
                if (sums.HasValue && sums > 0)
                {
                    item.ActualQuantity = sums;
                    if (item.ActualQuantity >= item.PlanQuantity)
                    {
                        item.OrderState = "已完成".L10N();
                    }
                }

                // Rows are matched on OrderId, which the calendar query fills with the product
                // order key. Orders without end-node tasks keep their default DelayRate.
                var platResourceCalendar = resourceCalendarModels.Where(x => x.OrderId == item.Id)?.ToList();
                if (platResourceCalendar?.Count > 0)
                {
                    item.DelayRate = (decimal)GetDelayRate(platResourceCalendar, calendarPool, item.PromiseDelivery);
                }

            }
            result.MarkSaved();
            return result;
        }

        /// <summary>
        /// 获取订单完排完成时间
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        private IList<ProcessTechItemTimeModel> GetSummaryOrderTime(Expression<Func<ProductOrder, bool>> exp)
        {
            // Joins each order through its process orders and plan task details to plan tasks,
            // filtered by the given order set. Rows are grouped per process order and take the
            // earliest StartTime and latest EndTime. The main loop uses the first row whose Id
            // matches the order.
            var list = Query<ProductOrder>()
                        .Join<ProcessTechOrder>((x, y) => x.Id == y.ProductOrderId)
                        .Join<ProcessTechOrder, PlanTaskDetail>((x, y) => x.Id == y.ProcessTechTaskId)
                        .Join<PlanTaskDetail, PlanTask>((x, y) => x.PlanTaskId == y.Id)
                        .Where(exp)
                        .GroupBy<ProcessTechOrder>((x, q) => x.Id)
                        .Select<ProcessTechOrder, PlanTask, PlanTaskDetail>((e, q, w, r) => new
                        {
                            Id = e.Id,
                            StartTime = FunctionExtension.MIN(w.StartTime),
                            EndTime = FunctionExtension.MAX(w.EndTime),
                        }).ToList<ProcessTechItemTimeModel>();

            return list;
        }

        /// <summary>
        /// 获取排完产
        /// </summary>
        /// <param name="exp"></param>
        /// <returns></returns>
        private IList<ProcessLastTechItemAmountModel> GetSummaryLastOrderAmount(Expression<Func<ProductOrder, bool>> exp)
        {
            // Only end-node process orders take part in the join, so Quantity is the summed
            // PlanAmount of the final step's task details. An order with no such details yields no
            // row and falls through to the partial-or-unplanned check.
            var list = Query<ProductOrder>()
                        .Join<ProcessTechOrder>((x, y) => x.Id == y.ProductOrderId)
                        .Join<ProcessTechOrder, PlanTaskDetail>((x, y) => x.Id == y.ProcessTechTaskId && x.IsEndNode)
                        .Where(exp)
                        .GroupBy<ProcessTechOrder>((x, q) => x.Id)
                        .Select<ProcessTechOrder, PlanTaskDetail>((e, q, w) => new
                        {
                            Id = e.Id,
                            Quantity = FunctionExtension.SUM(w.PlanAmount),
                        }).ToList<ProcessLastTechItemAmountModel>();

            return list;
        }

        /// <summary>
        /// 获取生产状况
        /// </summary>
        /// <param name="poIds"></param>
        /// <returns></returns>
        private List<ProcessTechDailyModel> GetPlanSchedules(List<double> poIds)
        {
            //分段查询条件
            List<ProcessTechDailyModel> list = DataProcessEx.SplitContains(poIds, (ids) =>
            {
                // ids is one batch of the order ids. ActualQuantity is the daily schedule's Qty.
                // NextProceTechTaskId is what the main loop tests to keep only last-step output.
                return Query<DailySchedule>().LeftJoin<ProcessTechOrder>((x, y) => x.ProcessTechOrderId == y.Id)
                    .LeftJoin<ProcessTechOrder, PlanTaskDetail>((x, y) => x.Id == y.ProcessTechTaskId && x.IsEndNode)
                    .LeftJoin<ProcessTechOrder, ProductOrder>((x, y) => x.ProductOrderId == y.Id)
                    .LeftJoin<PlanTaskDetail, PlanTask>((x, y) => x.PlanTaskId == y.Id)
                    .Where<PlanTask>((x, y) => x.PlanTaskId == y.Id)
                    .Where<ProductOrder>((x, y) => ids.Contains(y.Id))
                    .Select<ProcessTechOrder, ProductOrder>((q, w, e) => new
                    {
                        ProductOrderId = e.Id,
                        ProcessTechId = q.ProcessTechOrderId,
                        TaskId = q.PlanTaskId,
                        ActualQuantity = q.Qty,
                        NextProceTechTaskId = w.NextProcessTechOrderId
                    }).ToList<ProcessTechDailyModel>().ToList();
            });

            return list;
        }

        private List<ResourceCalendarModel> GetResourceCalendarModels(List<double> poIds)
        {
            //分段查询条件
            List<ResourceCalendarModel> list = DataProcessEx.SplitContains(poIds, (ids) =>
            {
                // Inner joins limit the rows to plan tasks on end-node process orders of the
                // batch's orders. Each row carries the task's resource, time window, SAM, planned
                // amount and efficiency for GetDelayRate. Distinct drops identical rows produced
                // by the joins.
                return Query<PlanTask>().Join<PlanTaskDetail>((y, x) => x.PlanTaskId == y.Id)
                    .Join<PlanTaskDetail, ProcessTechOrder>((x, y) => x.ProcessTechTaskId == y.Id && y.IsEndNode)
                    .Join<ProcessTechOrder, ProductOrder>((x, y) => x.ProductOrderId == y.Id)
                    .Where<ProductOrder>((x, y) => ids.Contains(y.Id))
                    .Select<ProcessTechOrder, ProductOrder, PlanTaskDetail>((e, q, w, r) => new
                    {
                        Id = w.Id,
                        ResourceId = e.ResourceId,
                        ProductOrderId = q.Id,
                        OrderId = w.Id,
                        PlanTaskId = e.Id,
                        EndTime = e.EndTime,
                        StartTime = e.StartTime,
                        Sam = r.SAM,
                        PlanAmount = r.PlanAmount,
                        Eff = r.Eff
                    }).Distinct().ToList<ResourceCalendarModel>().ToList();
            });

            return list;
        }

        private DateTime GetCalendarPooEndTime(OrderDelayDeliveryCriteria criteria)
        {
            // Takes the later of the two end bounds, with MaxValue meaning none is set. Example: a
            // required end on day 10 and a promised end on day 15 give day 15. If only one is set,
            // that one is used.
            var poEnd = DateTime.MaxValue;
            if (criteria.RequireDeliveryRange.EndValue.HasValue)
            {
                poEnd = criteria.RequireDeliveryRange.EndValue.Value;
            }
            if (criteria.PromiseDeliveryRange.EndValue.HasValue)
            {
                var value = criteria.PromiseDeliveryRange.EndValue.Value;

                if (poEnd == DateTime.MaxValue)
                {
                    poEnd = value;
                }
                else
                {
                    if (value > poEnd)
                    {
                        poEnd = value;
                    }
                }
            }

            return poEnd;
        }

        private DateTime GetCalendarPooBeginTime(OrderDelayDeliveryCriteria criteria)
        {
            // Mirrors the end-time rule: it takes the earlier of the two begin bounds, with
            // MinValue meaning none is set.
            var pooStart = DateTime.MinValue;
            if (criteria.RequireDeliveryRange.BeginValue.HasValue)
            {
                pooStart = criteria.RequireDeliveryRange.BeginValue.Value;
            }

            if (criteria.PromiseDeliveryRange.BeginValue.HasValue)
            {
                var value = criteria.PromiseDeliveryRange.BeginValue.Value;

                if (pooStart == DateTime.MinValue)
                {
                    pooStart = value;
                }
                else
                {
                    if (value < pooStart)
                    {
                        pooStart = value;
                    }
                }
            }

            return pooStart;
        }

        /// <summary>
        /// 获取延期率
        /// </summary>
        /// <param name="resourceCalendarModels"></param>
        /// <param name="calendarPool"></param>
        /// <param name="PromiseDelivery"></param>
        /// <returns></returns>
        private double GetDelayRate(List<ResourceCalendarModel> resourceCalendarModels, CalendarPool calendarPool, DateTime PromiseDelivery)
        {
            // The rate is 1 minus the share of planned quantity expected to be done by the promise
            // date. A task ending before that date counts fully as done, and one starting after it
            // counts only toward the plan.
            double actualTotal = 0;
            double planTotal = 0;
            for (int i = 0; i < resourceCalendarModels.Count; i++)
            {

                var item = resourceCalendarModels[i];
                if (item.EndTime < PromiseDelivery)
                {
                    actualTotal += (double)item.PlanAmount;
                    planTotal += (double)item.PlanAmount;
                }
                else if (item.StartTime > PromiseDelivery)
                {
                    planTotal += (double)item.PlanAmount;
                }
                else
                {
                    //计算出采集时间和实际完成日期之间的时间
                    var spanningTime = calendarPool.CalculateWorkHours(item.ResourceId, item.StartTime, PromiseDelivery);


                    // Work hours on the resource's calendar from task start to the promise date
                    // are converted to seconds and scaled by efficiency. Any transfer time is
                    // subtracted, and the result is divided by SAM and truncated to give the
                    // pieces done by then.
                    var secons = spanningTime * (60 * 60) * (double)item.Eff;

                    if (item.TransferTime.HasValue)
                        secons -= (double)item.TransferTime.Value;

                    var value = (int)(secons / (double)item.Sam);
                    // 判断是否要分两次计算，现在只有最后单位计算实际完成数
                    double totalPlanAmount = item.PlanAmount;
                    // This runs one query per straddling task. When the plan task has several
                    // details, the plan total uses their summed amount instead of this row's
                    // amount.
                    var taskDetails = GetService<PlanTaskController>().GetPlanTaskDetailList(new List<string> { item.PlanTaskId });
                    if (taskDetails?.Count > 1)
                    {
                        totalPlanAmount = (double)taskDetails.Sum(x => x.PlanAmount);
                    }

                    actualTotal += value;
                    planTotal += totalPlanAmount;
                }
            }

            // With no planned quantity there is no rate, and returning here also avoids dividing
            // by zero.
            if (planTotal == 0) return 0;

            // Example: 100 pieces finished before the promise, plus a straddling task of 200 with
            // 2 work hours, Eff 0.9 and SAM 60. That gives 7200 × 0.9 / 60 = 108 pieces, so the
            // rate is 1 - 208/300 ≈ 0.31. Only an upper cap is applied, so output above plan gives
            // a negative rate.
            double delayRate = 1 - (actualTotal / planTotal);
            if (delayRate > 1) delayRate = 1;

            return delayRate;
        }
    }
}
