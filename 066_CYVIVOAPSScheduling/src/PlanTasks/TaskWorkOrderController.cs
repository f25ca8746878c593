/*
 * Builds work order information for plan tasks. It joins production orders, their process tech
 * orders, plan task details and plan tasks, and looks up the item and customer optionally.
 */
namespace CYVIVO.APS.Scheduling.PlanTasks
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Core.Common;

    using Domain;

    using APS.ProcessTechOrders;
    using APS.ProductionOrders;

    using Items;
    using CSM.Customers;
    using Scheduling.PlanTasks;
    using Item = CYVIVO.Items.Item;

    /// <summary>
    /// 工单系统控制器
    /// </summary>
    public class TaskWorkOrderController : DomainController
    {
        /// <summary>
        /// 根据工序计划订单获取需要关联的计划任务
        /// </summary>
        public virtual List<TaskWorkOrderInfo> GetTaskWorkOrderList(List<double> ids)
        {
            // The three inner joins keep only orders that reach a plan task detail and its plan
            // task, so an order without details yields no row. The left joins to Item and Customer
            // let a missing item or customer leave those fields unfilled. Each detail gives one
            // row: e is the ProductOrder, q the ProcessTechOrder, w the PlanTask, r the
            // PlanTaskDetail, t the Customer and y the Item. Id is the detail's id and TaskId is
            // the plan task's id.
            return ids.SplitContains(tmpIds =>
                Query<ProductOrder>().Join<ProcessTechOrder>((x, y) => x.Id == y.ProductOrderId)
                /* inner join */                     .Join<ProcessTechOrder, PlanTaskDetail>((x, y) => x.Id == y.ProcessTechTaskId)
                /* inner join */                     .Join<PlanTaskDetail, PlanTask>((x, y) => x.PlanTaskId == y.Id)
                /* left join */                      .LeftJoin<ProcessTechOrder, Item>((x, y) => x.ProcessTechItemId == y.Id)
                /* left join */                      .LeftJoin<Customer>((x, y) => x.CustomerId == y.Id)
                .Where(p => tmpIds.Contains(p.Id))
                .Select<ProcessTechOrder, PlanTask, PlanTaskDetail, Customer, Item>((e, q, w, r, t, y) => new
                {
                    Customer = t.Name,
                    ItemCode = y.Code,
                    ItemName = y.Name,
                    ProductionOrder = e.Code,
                    ProcessTechOrder = q.Code,
                    SaleOrder = e.SaleNo,
                    PlanAmount = r.PlanAmount,
                    ReleaseStartTime = r.ReleaseStartTime,
                    ReleaseEndTime = r.ReleaseEndTime,
                    WorkOrder = r.WorkOrder,
                    CombinedWrokCode = r.CombinedWrokCode,
                    WorkOrderType = r.WorkOrderType,
                    Id = r.Id,
                    TaskId = w.Id,
                    CruxCompleteDate=r.CruxCompleteDate
                }).ToList<TaskWorkOrderInfo>().ToList());
        }
    }
}
