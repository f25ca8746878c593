/*
 * Builds an order-detail report as a two-level list: a row for each product order and, beneath it,
 * a row for each of its process-tech orders, linked by TreePId. QueryDatas asks FilterByCriteria
 * for two filtered queries, loads them and gets factories from plan tasks for product orders that
 * lack one. GenerateNewReportEntity then turns these into report rows, and QueryDatas trims them
 * to the user's authorized factories and an optional factory-name filter. The remaining public
 * methods return the detail lists for one selected row: event processes, BOM lines, plan-task
 * schedule times with the neighbouring operations' times, and product processes.
 */
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrderBoms;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Scheduling.OrderDetailInfoReports.Enums;
using CYVIVO.APS.Scheduling.OrderDetailInfoReports.ViewModels;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Scheduling.OrderDetailInfoReports
{
    public class OrderDetailInfoReportController : DomainController
    {
        /// <summary>
        /// Returns an empty list when neither query finds anything; otherwise the rows come back
        /// with product orders first, then process-tech rows.
        /// </summary>
        public virtual EntityList<OrderDetailInfoReport> QueryDatas(OrderDetailInfoReportCriteria criteria)
        {
            List<double> factoryIds;
            IEntityQueryer<ProcTechOrderViewModel> queryProcessTechOrder;
            IEntityQueryer<ProductOrderViewModel> queryProductOrder;
            if (!FilterByCriteria(criteria, out queryProcessTechOrder, out queryProductOrder))
                return new EntityList<OrderDetailInfoReport>();
            var productOrders = queryProductOrder.Distinct().ToList();
            var processTechOrders = queryProcessTechOrder.ToList();
            // Only product orders with no factory of their own need a factory from scheduling, so
            // only their ids are looked up; the dictionary maps product order id to (factory id,
            // factory name).
            var productIds = productOrders.Where(p => p.Factory.IsNullOrEmpty()).Select(p => p.Id).Distinct().ToList();
            var productIdScheduleFactoryDic = Service.Resolve<PlanTaskController>().GetProductOrderIdFactoryNameDic(productIds);
            EntityList <OrderDetailInfoReport> result = new EntityList<OrderDetailInfoReport>();
            GenerateNewReportEntity(productOrders, processTechOrders, productIdScheduleFactoryDic, result);
            factoryIds = Service.Resolve<EmployeeEnterpriseSelectController>().GetAuthorityFactoryId();
            // Rows without a FactoryId are kept; rows whose factory is not among the user's
            // authorized factory ids are dropped.
            result = result.Where(p => !p.FactoryId.HasValue || factoryIds.Contains(p.FactoryId.Value)).AsEntityList();
            // Factory name is a substring match. The set collects each matching row's id and its
            // parent's id, so a matching process-tech row also keeps its product order row.
            if(criteria.FactoryName.IsNotEmpty())
            {
                HashSet<double> ids = new HashSet<double>();
                result.Where(p => p.Factory != null && p.Factory.Contains(criteria.FactoryName)).ForEach(p => {
                    if (!ids.Contains(p.Id))
                        ids.Add(p.Id);
                    if (p.TreePId.HasValue && !ids.Contains(p.TreePId.Value))
                        ids.Add(p.TreePId.Value);
                });
                // Keeps rows in the set plus child rows with no factory whose parent matched.
                // Example: product row 1 with factory "A", child 2 with no factory and child 3
                // with factory "B", filter "A": set is {1}, so rows 1 and 2 stay and row 3 is
                // dropped.
                result = result.Where(p => ids.Contains(p.Id) || (!p.FactoryId.HasValue && p.TreePId.HasValue && ids.Contains(p.TreePId.Value))).AsEntityList();
            }
            return result;
        }

        /// <summary>
        /// Returns false when both queries are empty and throws when either exceeds 5000 rows. The
        /// product order query is left-joined to process-tech orders, so a product order matches
        /// when any of its process-tech orders satisfies a condition, or when it has none and its
        /// own fields match.
        /// </summary>
        private bool FilterByCriteria(OrderDetailInfoReportCriteria criteria, out IEntityQueryer<ProcTechOrderViewModel> queryProcessTechOrder, out IEntityQueryer<ProductOrderViewModel> queryProductOrder)
        {
            queryProductOrder = this.Query<ProductOrderViewModel>().LeftJoin<ProcessTechOrder>((povm, pto) => povm.Id == pto.ProductOrderId);
            queryProcessTechOrder = this.Query<ProcTechOrderViewModel>().Join<ProductOrder>((vm, po) => vm.ProductOrderId == po.Id);
            if (criteria.OrderCode.IsNotEmpty())
            {
                // Order code matches the sale order, the product order code or a process-tech
                // order code, all as substrings; the process-tech query checks the same three
                // codes from its side.
                queryProductOrder.Where((ProductOrderViewModel p, ProcessTechOrder pto) => p.SaleOrder.Contains(criteria.OrderCode) || p.OrderCode.Contains(criteria.OrderCode) || pto.Code.Contains(criteria.OrderCode));
                queryProcessTechOrder.Where((ProcTechOrderViewModel ptovm, ProductOrder po) => po.SaleNo.Contains(criteria.OrderCode) || po.Code.Contains(criteria.OrderCode) || ptovm.OrderCode.Contains(criteria.OrderCode));
            }
            if (criteria.ItemCode.IsNotEmpty())
            {
                queryProductOrder.Where((ProductOrderViewModel p, ProcessTechOrder pto) => p.ItemCode.Contains(criteria.ItemCode) || pto.ProcessTechItem.Code.Contains(criteria.ItemCode));
                queryProcessTechOrder.Where((ProcTechOrderViewModel p, ProductOrder po) => p.ItemCode.Contains(criteria.ItemCode) || po.Item.Code.Contains(criteria.ItemCode));
            }
            if (criteria.ItemName.IsNotEmpty())
            {
                queryProductOrder.Where((ProductOrderViewModel p, ProcessTechOrder pto) => p.ItemName.Contains(criteria.ItemName) || pto.ProcessTechItem.Name.Contains(criteria.ItemName));
                queryProcessTechOrder.Where((ProcTechOrderViewModel p, ProductOrder po) => p.ItemName.Contains(criteria.ItemName) || po.Item.Name.Contains(criteria.ItemName));
            }
            if (criteria.ProductOrderState.HasValue)
            {
                queryProductOrder.Where(p => p.State == criteria.ProductOrderState.Value);
            }
            if (criteria.ProcessTechOrderState.HasValue)
            {
                // Process-tech state filters both sides: product orders through their joined
                // process-tech orders, and the process-tech orders directly.
                queryProductOrder.Where((ProductOrderViewModel p, ProcessTechOrder pto) => pto.OrderState == criteria.ProcessTechOrderState.Value);
                queryProcessTechOrder.Where(p => p.State == criteria.ProcessTechOrderState.Value);
            }
            // Delivery bounds are inclusive and apply only to product orders; with either bound
            // set, product orders with no required delivery date are excluded.
            if (criteria.RequireDelivery.BeginValue != null)
            {
                queryProductOrder.Where(p => p.RequireDelivery != null && p.RequireDelivery >= criteria.RequireDelivery.BeginValue.Value);
            }
            if (criteria.RequireDelivery.EndValue != null)
            {
                queryProductOrder.Where(p => p.RequireDelivery != null && p.RequireDelivery <= criteria.RequireDelivery.EndValue.Value);
            }
            // Either count above 5000 aborts with a validation message asking the user to add
            // filters to narrow the results.
            if (queryProductOrder.Distinct().Count() > 5000 || queryProcessTechOrder.Count() > 5000)
            {
                throw new ValidationException("订单数据量过大，请添加查询过滤条件以减少搜索所得数据数量!");
            }
            if (queryProductOrder.Distinct().Count() == 0 && queryProcessTechOrder.Count() == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Report ids come from QuickGenerateIdHelper rather than the order ids, so product and
        /// process-tech rows share one id space. productIdTreeId maps each product order id to its
        /// report row id so child rows can point to it.
        /// </summary>
        private void GenerateNewReportEntity(EntityList<ProductOrderViewModel> productOrders, EntityList<ProcTechOrderViewModel> processTechOrders,
            Dictionary<double, Tuple<double, string>> productIdScheduleFactoryDic, EntityList<OrderDetailInfoReport> returns)
        {
            QuickGenerateIdHelper helper = new QuickGenerateIdHelper();
            Dictionary<double, double> productIdTreeId = new Dictionary<double, double>();
            // Product order rows are added sorted by order code. Each product order id must appear
            // only once here, because Dictionary.Add throws on a repeated key.
            foreach (var productOrder in productOrders.OrderBy(p => p.OrderCode).ToList())
            {
                OrderDetailInfoReport report = new OrderDetailInfoReport();
                var newId = helper.GetNewId<ProductOrder>();
                productIdTreeId.Add(productOrder.Id, newId);
                report.ProductOrderId = productOrder.Id;
                report.ProcessTechOrderId = null;
                report.Id = newId;
                report.OrderCode = productOrder.OrderCode;
                report.OrderType = OrderType.ProductOrder;
                report.ItemCode = productOrder.ItemCode;
                report.ItemName = productOrder.ItemName;
                report.SpecificationModel = productOrder.SpecificationModel;
                report.ItemExtPropName = productOrder.ItemExtPropName;
                report.CustomerName = productOrder.CustomerName;
                report.SaleOrder = productOrder.SaleOrder;
                report.RequireDelivery = productOrder.RequireDelivery;
                report.PromiseDelivery = productOrder.PromiseDelivery;
                report.OrderQty = productOrder.OrderQty;
                report.ProcessTechRoute = productOrder.ProcessTechRoute;
                report.State = productOrder.State.ToLabel();
                report.TreePId = null;
                report.FactoryId = productOrder.FactoryId;
                report.Factory = productOrder.Factory;
                // The schedule factory is used only when the order has no factory and plan tasks
                // supplied one for this product order.
                if (productOrder.Factory.IsNullOrEmpty() && productIdScheduleFactoryDic.TryGetValue(productOrder.Id, out Tuple<double, string> factory))
                {
                    report.FactoryId = factory.Item1;
                    report.Factory = factory.Item2;
                }
                returns.Add(report);
            }
            foreach (var processTechOrder in processTechOrders)
            {
                // Process-tech orders whose product order is not in the list get no row, so every
                // child row has a parent row.
                if (!productIdTreeId.TryGetValue(processTechOrder.ProductOrderId, out double productOrderTreeId))
                    continue;
                OrderDetailInfoReport report = new OrderDetailInfoReport();
                report.Id = helper.GetNewId<ProductOrder>();
                report.ProductOrderId = processTechOrder.ProductOrderId;
                report.ProcessTechOrderId = processTechOrder.Id;
                report.OrderCode = processTechOrder.OrderCode;
                report.ProcessTechCode = processTechOrder.ProcessTechCode;
                report.ProcessTechName = processTechOrder.ProcessTechName;
                report.OrderType = OrderType.ProcessTechOrder;
                report.ItemCode = processTechOrder.ItemCode;
                report.ItemName = processTechOrder.ItemName;
                report.SpecificationModel = processTechOrder.SpecificationModel;
                report.ItemExtPropName = processTechOrder.ItemExtPropName;
                report.OrderQty = processTechOrder.OrderQty;
                report.State = processTechOrder.State.ToLabel();
                report.TreePId = productOrderTreeId;
                report.FactoryId = processTechOrder.FactoryId;
                report.Factory = processTechOrder.Factory;
                // The lookup uses the parent product order id, and the dictionary only holds
                // product orders that had no factory. A process-tech order without a factory under
                // a product order that has one therefore keeps an empty factory.
                if (processTechOrder.Factory.IsNullOrEmpty() && productIdScheduleFactoryDic.TryGetValue(processTechOrder.ProductOrderId, out Tuple<double, string> factory))
                {
                    report.FactoryId = factory.Item1;
                    report.Factory = factory.Item2;
                }
                returns.Add(report);
            }
        }

        /// <summary>
        /// With no product order id the result is empty. Without a process-tech id, all events of
        /// the product order are returned; otherwise both ids must match. Sorting and paging are
        /// applied in the query.
        /// </summary>
        public virtual EntityList<DetailCriticalEventProcess> GetEventProcessesByProductProcessId(double? productOrderId, double? processTechOrderId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            if (productOrderId == null)
            {
                return new EntityList<DetailCriticalEventProcess>();
            }
            if (processTechOrderId == null)
            {
                return this.Query<DetailCriticalEventProcess>().Where(p => p.ProductOrderId == productOrderId.Value)
                    .OrderBy(sortInfo).ToList(pagingInfo);
            }
            else
            {
                return this.Query<DetailCriticalEventProcess>()
                    .Where(p => p.ProductOrderId == productOrderId.Value && p.ProcessTechOrderId == processTechOrderId.Value)
                    .OrderBy(sortInfo).ToList(pagingInfo);
            }
        }

        /// <summary>
        /// BOM lines exist only per process-tech order, so an empty list is returned when none is
        /// selected.
        /// </summary>
        public virtual EntityList<DetailItemBom> GetItemBomByProductProcessId(double? productOrderId, double? processTechOrderId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            if (processTechOrderId == null)
                return new EntityList<DetailItemBom>();
            var models = this.Query<DetailItemBom>().Where(p => p.ProcessTechOrderId == processTechOrderId)
                .OrderBy(sortInfo).ToList(pagingInfo);
            Dictionary<double, string> idCodeDic = new Dictionary<double, string>();
            // On these rows MainItemCode holds an item id as text. Every non-empty value must
            // parse as a number, since double.Parse throws otherwise; the ids are turned into item
            // codes in one lookup.
            if (models.Any(p => p.MainItemCode.IsNotEmpty()))
            {
                var itemIds = models.Where(p => p.MainItemCode.IsNotEmpty()).Select(p => double.Parse(p.MainItemCode)).ToList();
                idCodeDic = Service.Resolve<ItemController>().GetItemIdCodeDic(itemIds);
            }
            foreach (var item in models)
            {
                if (item.MainItemCode.IsNullOrEmpty())
                    item.ReplateItemType = ReplateItemType.NotReplace;
                else
                {
                    // A line is marked as a replacement only when its main item id resolves to a
                    // code; an unknown id resets it to NotReplace with an empty code.
                    item.ReplateItemType = ReplateItemType.ReplateType2;
                    string re;
                    if (idCodeDic.TryGetValue(double.Parse(item.MainItemCode), out re))
                        item.MainItemCode = re;
                    else
                    {
                        item.ReplateItemType = ReplateItemType.NotReplace;
                        item.MainItemCode = string.Empty;
                    }
                }
                
            }
            return models;
        }

        /// <summary>
        /// Unlike the other detail methods, this one is neither sorted nor paged. Each entry is one
        /// plan-task detail joined to its plan task, process-tech order and WIP resource.
        /// </summary>
        public virtual EntityList<DetailScheduleInfo> GetScheduleInfoByProductProcessId(double? productOrderId, double? processTechOrderId)
        {
            EntityList<DetailScheduleInfo> result = new EntityList<DetailScheduleInfo>();
            if (productOrderId == null)
            {
                return result;
            }
            List<ScheduleInfo> temp;
            if (processTechOrderId == null)
            {
                // Without a process-tech id, the query covers every process-tech order of the
                // product order through the join to ProductOrder.
                temp = this.Query<PlanTask>().Join<PlanTaskDetail>((pt, ptd) => pt.Id == ptd.PlanTaskId).Join<PlanTaskDetail, ProcessTechOrder>((ptd, pto) => ptd.ProcessTechTaskId == pto.Id)
                    .Join<ProcessTechOrder, ProductOrder>((pto, po) => pto.ProductOrderId == po.Id)
                    .Join<WipResource>((pt, wr) => pt.ResourceId == wr.Id).Where<ProductOrder>((ptd, po) => po.Id == productOrderId.Value)
                    .Select<ProcessTechOrder, WipResource, PlanTaskDetail>((pt, pto, wr, ptd) => new {ProcessTechOrderId = pto.Id, ProcessTechOrderCode = pto.Code, PlanNo = pt.PlanNo, WipResourceCode = wr.Code, WipResourceName = wr.Name,
                        Sam = ptd.SAM, PlanQty = ptd.PlanAmount, PlanBeginTime = pt.StartTime, PlanEndTime = pt.EndTime, NextProcessTechOrderId = pto.NextSchedulingOrderId})
                    .ToList<ScheduleInfo>().ToList();
            }
            else
            {
                // With a process-tech id, only that order's plan-task details are loaded.
                temp = this.Query<PlanTask>().Join<PlanTaskDetail>((pt, ptd) => pt.Id == ptd.PlanTaskId).Join<PlanTaskDetail, ProcessTechOrder>((ptd, pto) => ptd.ProcessTechTaskId == pto.Id)
                    .Join<WipResource>((pt, wr) => pt.ResourceId == wr.Id).Where<ProcessTechOrder>((ptd, pto) => pto.Id == processTechOrderId.Value)
                    .Select<ProcessTechOrder, WipResource, PlanTaskDetail>((pt, pto, wr, ptd) => new {ProcessTechOrderId = pto.Id, ProcessTechOrderCode = pto.Code, PlanNo = pt.PlanNo, WipResourceCode = wr.Code, WipResourceName = wr.Name,
                        Sam = ptd.SAM, PlanQty = ptd.PlanAmount, PlanBeginTime = pt.StartTime, PlanEndTime = pt.EndTime, NextProcessTechOrderId = pto.NextSchedulingOrderId})
                    .ToList<ScheduleInfo>().ToList();
            }
            // nextIds are the successor orders of the loaded ones. The second query fetches plan
            // times for those successors and for any order whose NextSchedulingOrderId points at a
            // loaded order, which makes it a predecessor.
            var nextIds = temp.Where(p => p.NextProcessTechOrderId.HasValue).Select(p => p.NextProcessTechOrderId.Value).Distinct().ToList();
            var procTechOrderIds = temp.Select(p => p.ProcessTechOrderId).Distinct().ToList();
            var otherOperationTimes = this.Query<PlanTask>().Join<PlanTaskDetail>((pt, ptd) => pt.Id == ptd.PlanTaskId).Join<PlanTaskDetail, ProcessTechOrder>((ptd, pto) => ptd.ProcessTechTaskId == pto.Id)
                    .Join<ProcessTechOrder, ProductOrder>((pto, po) => pto.ProductOrderId == po.Id)
                    .Join<WipResource>((pt, wr) => pt.ResourceId == wr.Id).Where<ProcessTechOrder>((ptd, pto) => nextIds.Contains(pto.Id) || (pto.NextSchedulingOrderId != null
                    && procTechOrderIds.Contains((double)pto.NextSchedulingOrderId)))
                    .Select<ProcessTechOrder, WipResource, PlanTaskDetail>(((pt, pto, wr, ptd) => new { ProcessTechOrderId = pto.Id, PlanBeginTime = pt.StartTime, PlanEndTime = pt.EndTime, NextProcessTechOrderId = pto.NextSchedulingOrderId}))
                    .ToList<ScheduleInfo>();
            // nextDic groups times by their own order id, for successor lookup; procDic groups
            // them by the order they precede, so a loaded order finds all its predecessors under
            // its own id.
            var nextDic = otherOperationTimes.GroupBy(p => p.ProcessTechOrderId).ToDictionary(p => p.Key, p => p.ToList());
            var procDic = otherOperationTimes.Where(p => p.NextProcessTechOrderId.HasValue).GroupBy(p => p.NextProcessTechOrderId.Value).ToDictionary(p => p.Key, p => p.ToList());
            foreach (ScheduleInfo schedule in temp)
            {
                List<ScheduleInfo> next;
                // Example: order 10 has successor 11, whose tasks run 8:00–10:00 and 9:00–12:00,
                // so the behind times become 8:00 and 12:00. If orders 8 and 9 both precede 10,
                // their tasks are merged into the front times the same way.
                if (schedule.NextProcessTechOrderId != null && nextDic.TryGetValue(schedule.NextProcessTechOrderId.Value, out next))
                {
                    schedule.BehindProcessBeginTime = next.Min(p => p.PlanBeginTime);
                    schedule.BehindProcessEndTime = next.Max(p => p.PlanEndTime);
                }
                List<ScheduleInfo> pro;
                if (procDic.TryGetValue(schedule.ProcessTechOrderId, out pro))
                {
                    schedule.FrontProcessBeginTime = pro.Min(p => p.PlanBeginTime);
                    schedule.FrontProcessEndTime = pro.Max(p => p.PlanEndTime);
                }
            }
            foreach (ScheduleInfo model in temp)
            {
                DetailScheduleInfo info = new DetailScheduleInfo();
                // The report shows the process-tech order code, not its id.
                info.ProcessTechOrder = model.ProcessTechOrderCode;
                info.PlanNo = model.PlanNo;
                info.WipResourceCode = model.WipResourceCode;
                info.WipResourceName = model.WipResourceName;
                info.Sam = model.Sam;
                info.PlanQty = model.PlanQty;
                info.PlanBeginTime = model.PlanBeginTime;
                info.PlanEndTime = model.PlanEndTime;
                info.FrontProcessBeginTime = model.FrontProcessBeginTime;
                info.FrontProcessEndTime = model.FrontProcessEndTime;
                info.BehindProcessBeginTime = model.BehindProcessBeginTime;
                info.BehindProcessEndTime = model.BehindProcessEndTime;
                result.Add(info);
            }
            return result;
        }

        /// <summary>
        /// With no product order id the result is empty. With a process-tech id, the filter uses
        /// only that id; otherwise it returns all processes of the product order.
        /// </summary>
        public virtual EntityList<DetailProductProcess> GetProductProcessByProductProcessId(double? productOrderId, double? processTechOrderId, IList<OrderInfo> sortInfo, PagingInfo pagingInfo)
        {
            if (productOrderId == null)
            {
                return new EntityList<DetailProductProcess>();
            }
            if (processTechOrderId == null)
            {
                return this.Query<DetailProductProcess>().Where(p => p.ProductOrderId == productOrderId.Value)
                                       .OrderBy(sortInfo).ToList(pagingInfo);
            }
            else
            {
                return this.Query<DetailProductProcess>().Where(p => p.ProcessTechOrderId == processTechOrderId.Value)
                                       .OrderBy(sortInfo).ToList(pagingInfo);
            }
        }
    }
}
