/*
 * Finds the scheduled work behind the schedule-exception report. GetScheduleExceptionReports hands
 * the criteria to ScheduleExceptionReportHelper and returns its entity list. QueryInfos joins each
 * plan task detail to its plan task, process tech order, product order, customer, item and
 * finished-amount view. It keeps only rows whose resource's factory is linked to the signed-in
 * employee. It then narrows the rows by the optional text filters and one delivery-date range, and
 * projects them into PlanTaskRelativeInfo objects.
 */
using CYVIVO.APS.Scheduling.ProduceScheduleReports.Enums;
using CYVIVO.APS.Scheduling.ScheduleExceptionReports.ViewModels;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Scheduling.ScheduleExceptionReports
{
    /// <summary>
    /// 排程异常查询控制器
    /// </summary>
    public class ScheduleExceptionReportController : DomainController
    {
        /// <summary>
        /// 获取查询结果
        /// </summary>
        public virtual EntityList GetScheduleExceptionReports(ScheduleExceptionReportCriteria criteria)
        {
            // A new helper is created on every call, so no helper state is carried between
            // requests.
            return new ScheduleExceptionReportHelper().GetScheduleExceptionReports(criteria);
        }

        /// <summary>
        /// 查询排程
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual List<PlanTaskRelativeInfo> QueryInfos(ScheduleExceptionReportCriteria criteria)
        {
            // The identity is read once into a local so the enterprise join at the end of the
            // chain compares against a fixed employee id. Inner joins drop details that have no
            // process tech order or product order. The customer, item and finished-amount joins
            // are left joins, so a missing match does not remove the row by itself. Canceled plan
            // tasks are excluded.
            var identityId = AppRuntime.IdentityId;
            //有效排程
            var query = Query<PlanTasks.PlanTaskDetail>()
                .Join<PlanTasks.PlanTask>((ptd, pt) => ptd.PlanTaskId == pt.Id)
                .Where<PlanTasks.PlanTask>((ptd, pt) => pt.Status != PlanTasks.PlanTaskStatus.Canceled)
                //加工任务实绩
                .LeftJoin<DailySchedules.ViewModels.FinishedAmountViewModel>((ptd, f) => ptd.ProcessTechTaskId == f.ProcessTechTaskId && ptd.PlanTaskId == f.PlanTaskId)
                //加工单
                .Join<ProcessTechOrders.ProcessTechOrder>((ptd, pto) => ptd.ProcessTechTaskId == pto.Id)
                //生产订单
                .Join<ProcessTechOrders.ProcessTechOrder, ProductionOrders.ProductOrder>((pto, po) => pto.ProductOrderId == po.Id)
                //客户
                .LeftJoin<ProductionOrders.ProductOrder, CSM.Customers.Customer>((po, cu) => po.CustomerId == cu.Id)
                //物料
                .LeftJoin<ProcessTechOrders.ProcessTechOrder, CYVIVO.Items.Item>((pto, it) => pto.ProcessTechItemId == it.Id)
                //只查可以见的工厂下的生产资源
                .Join<Resources.Employees.EmployeeEnterprise>((ptd, ee) => ee.EnterpriseId == ptd.PlanTask.Resource.FactoryId && ee.EmployeeId == identityId);

            // None of the filters below reassign query; each one depends on Where or Join adding
            // its condition to this same query object. Every text filter is a substring match on
            // code or name. For example, "A1" matches a resource coded "LA12".
            if ((StringExtension.IsNotEmpty(criteria.WipResource)))
            {
                query.Where<PlanTasks.PlanTask>((ptd, pt) => pt.Resource.Code.Contains(criteria.WipResource) || pt.Resource.Name.Contains(criteria.WipResource));
            }
            if ((StringExtension.IsNotEmpty(criteria.Factory)))
            {
                // This adds a second, inner join to Enterprise, named "fac". When a factory filter
                // is given, resources with no FactoryId, or whose factory code or name lacks the
                // text, are removed.
                query.Join<Resources.WipResources.WipResource, Resources.Enterprises.Enterprise>("fac", (wr, fac) => wr.FactoryId != null && wr.FactoryId == fac.Id && (fac.Code.Contains(criteria.Factory) || fac.Name.Contains(criteria.Factory)));
            }
            if ((StringExtension.IsNotEmpty(criteria.Workshop)))
            {
                // The separate alias "wor" keeps this Enterprise join apart from the factory join,
                // so both filters can apply at once.
                query.Join<Resources.WipResources.WipResource, Resources.Enterprises.Enterprise>("wor", (wr, wor) => wr.WorkShopId != null && wr.WorkShopId == wor.Id && (wor.Code.Contains(criteria.Workshop) || wor.Name.Contains(criteria.Workshop)));
            }
            if ((StringExtension.IsNotEmpty(criteria.Item)))
            {
                query.Where<CYVIVO.Items.Item>((ptd, item) => item.Code.Contains(criteria.Item) || item.Name.Contains(criteria.Item));
            }

            if ((StringExtension.IsNotEmpty(criteria.Customer)))
            {
                // This inner join, named "cus", is separate from the earlier left join to
                // Customer. With a customer filter, orders without a CustomerId are dropped.
                query.Join<ProductionOrders.ProductOrder, CSM.Customers.Customer>("cus", (po, cus) => po.CustomerId != null && po.CustomerId == cus.Id && (cus.Code.Contains(criteria.Customer) || cus.Name.Contains(criteria.Customer)));
            }
            if ((StringExtension.IsNotEmpty(criteria.SaleOrder)))
            {
                // Matches only the product order's sale number, not a separate sale-order entity.
                query.Where<ProductionOrders.ProductOrder>((ptd, po) => po.SaleNo.Contains(criteria.SaleOrder));
            }
            if ((StringExtension.IsNotEmpty(criteria.ProductOrder)))
            {
                query.Where<ProductionOrders.ProductOrder>((ptd, po) => po.Code.Contains(criteria.ProductOrder));
            }

            // DeliveryType chooses which dates DeliveryRange limits. Any other value adds no date
            // filter. A null range, or a missing bound, skips that side.
            switch (criteria.DeliveryType)
            {
                case DeliveryType.PlanDate:
                    if (criteria.DeliveryRange != null)
                    {
                        if (criteria.DeliveryRange.BeginValue.HasValue)
                        {
                            // Together with the next condition, this keeps a task whose planned
                            // span overlaps the range. For example, with a range of day 1 to day
                            // 10, a task running from day 8 to day 12 is kept, but one starting on
                            // day 11 is not.
                            query.Where<PlanTasks.PlanTask>((ptd, pt) => pt.EndTime >= criteria.DeliveryRange.BeginValue.Value);
                        }
                        if (criteria.DeliveryRange.EndValue.HasValue)
                        {
                            query.Where<PlanTasks.PlanTask>((ptd, pt) => pt.StartTime <= criteria.DeliveryRange.EndValue.Value);
                        }
                    }
                    break;
                case DeliveryType.RequireDelivery:
                    if (criteria.DeliveryRange != null)
                    {
                        if (criteria.DeliveryRange.BeginValue.HasValue)
                        {
                            // Both bounds are inclusive, so an order due exactly on BeginValue or
                            // EndValue is included.
                            query.Where<ProductionOrders.ProductOrder>((ptd, po) => po.RequireDelivery >= criteria.DeliveryRange.BeginValue.Value);
                        }
                        if (criteria.DeliveryRange.EndValue.HasValue)
                        {
                            query.Where<ProductionOrders.ProductOrder>((ptd, po) => po.RequireDelivery <= criteria.DeliveryRange.EndValue.Value);
                        }
                    }
                    break;
                case DeliveryType.PromiseDelivery:
                    if (criteria.DeliveryRange != null)
                    {
                        if (criteria.DeliveryRange.BeginValue.HasValue)
                        {
                            // Same inclusive bounds as the required-delivery case, applied to the
                            // promised date.
                            query.Where<ProductionOrders.ProductOrder>((ptd, po) => po.PromiseDelivery >= criteria.DeliveryRange.BeginValue.Value);
                        }
                        if (criteria.DeliveryRange.EndValue.HasValue)
                        {
                            query.Where<ProductionOrders.ProductOrder>((ptd, po) => po.PromiseDelivery <= criteria.DeliveryRange.EndValue.Value);
                        }
                    }
                    break;
            }

            // Each row takes its plan timing from the plan task and its quantity, raw-material
            // date and SAM from the detail. Order data comes from the product order and process
            // tech order, and DoneQty from the left-joined finished-amount view, which may have no
            // matching record. The final ToList copies the result into a plain List.
            return query.Select<PlanTasks.PlanTask, ProductionOrders.ProductOrder, ProcessTechOrders.ProcessTechOrder, CYVIVO.Items.Item, DailySchedules.ViewModels.FinishedAmountViewModel>(
                (ptd, pt, po, pto, item, f) => new
                {
                    PlanTaskId = pt.Id,
                    PlanNo = pt.PlanNo,
                    AlgorithmMarking = pto.ProcessTech.AlgorithmMarking,
                    PlanBeginTime = pt.StartTime,
                    PlanEndTime = pt.EndTime,
                    SaleOrder = po.SaleNo,
                    ProductOrder = po.Code,
                    RequireDelivery = po.RequireDelivery,
                    PromiseDelivery = po.PromiseDelivery,
                    ProcessTechOrderId = pto.Id,
                    NextSchedulingOrderId = pto.NextSchedulingOrderId,
                    ProcessTechOrder = pto.Code,
                    ProductRelation = pto.ProductRelation,
                    ItemCode = item.Code,
                    ItemName = item.Name,
                    ItemExtPropName = pto.ItemExtPropName,
                    PlanQty = ptd.PlanAmount,
                    RawMaterialDate = ptd.PlanRawMaterialDate,
                    CruxCompleteDate = pto.CruxCompleteDate,
                    Sam = ptd.SAM,
                    WipResourceCode = pt.Resource.Code,
                    WipResourceName = pt.Resource.Name,
                    DoneQty = f.FinishedAmount,
                    WipResourceId = pt.ResourceId,
                    MouldBarId = pt.MouldBarId
                }
            ).ToList<PlanTaskRelativeInfo>(null).ToList();
        }
    }
}
