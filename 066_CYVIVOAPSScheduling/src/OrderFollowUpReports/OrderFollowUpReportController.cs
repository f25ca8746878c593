/*
 * Answers order follow-up report searches in two passes. QueryDatas turns the criteria into
 * conditions on the report query, refuses a result of more than 5000 rows, loads the rows, and
 * calls GetDatasAndReplenishInfo to build lookup dictionaries from other controllers and copy the
 * scheduled factory, workshop and resource onto each row. FilterDatasSecondTime keeps the rows
 * whose factories the current user may see and that match the factory, workshop and resource
 * patterns, and it returns their Ids. Those Ids are queried again with the caller's ordering and
 * paging. A second GetDatasAndReplenishInfo call then reuses the same dictionaries to fill in
 * codes, times and quantities for that page only.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.MRP.DemandManagements;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Scheduling.OrderFollowUpReports;
using CYVIVO.APS.Scheduling.OrderFollowUpReports.Enums;
using CYVIVO.APS.Scheduling.PlanTasks.ViewModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Scheduling.OrderFollowUpReports
{
    /// <summary>
    /// 访问订单跟催表的控制器
    /// </summary>
    public class OrderFollowUpReportController : DomainController
    {
        /// <summary>
        /// Returns only the requested page, ordered by criteria.OrderInfoList. The 5000 limit and
        /// the visibility and pattern filters are applied before paging, so paging counts only the
        /// rows that pass them.
        /// </summary>
        public virtual EntityList<OrderFollowUpReport> QueryDatas(OrderFollowUpReportCriteria criteria)
        {
            var query = Query<OrderFollowUpReport>();
            // Text criteria are substring matches. Factory is compared here with the report's
            // Factory column and checked again in memory against the scheduled factory name.
            if (criteria.Factory.IsNotEmpty())
            {
                query.Where(p => p.Factory.Contains(criteria.Factory));
            }
            if (criteria.Item.IsNotEmpty())
            {
                // A single Item text matches either the item code or the item name.
                query.Where(p => p.ItemCode.Contains(criteria.Item) || p.ItemName.Contains(criteria.Item));
            }
            if (criteria.Customer.IsNotEmpty())
            {
                query.Where(p => p.CustomerName.Contains(criteria.Customer));
            }
            if (criteria.EmployeeName.IsNotEmpty())
            {
                // The employee name is not compared with any report column. The demand management
                // controller maps it to sale orders, and a report qualifies when its SaleOrder is
                // a key of that map.
                var dic = AppRuntime.Service.Resolve<DemandManagementController>().GetOrderAndLineByEmployeeName(criteria.EmployeeName);
                query.Where(p => dic.ContainsKey(p.SaleOrder));
            }
            if (criteria.SaleOrder.IsNotEmpty())
            {
                query.Where(p => p.SaleOrder.Contains(criteria.SaleOrder));
            }
            if (criteria.ProductOrder.IsNotEmpty())
            {
                query.Where(p => p.ProductOrder.Contains(criteria.ProductOrder));
            }
            // DeliveryType decides which date DeliveryRange bounds. Any value other than these two
            // leaves the range unused.
            if (criteria.DeliveryType == DeliveryType.RequireDelivery)
            {
                if (criteria.DeliveryRange != null)
                {
                    if (criteria.DeliveryRange.BeginValue.HasValue)
                    {
                        // Both bounds are inclusive, and either bound may be missing, which gives
                        // an open-ended range.
                        query.Where(p => p.RequireDelivery >= criteria.DeliveryRange.BeginValue.Value);
                    }
                    if (criteria.DeliveryRange.EndValue.HasValue)
                    {
                        query.Where(p => p.RequireDelivery <= criteria.DeliveryRange.EndValue.Value);
                    }
                }
            }
            else if (criteria.DeliveryType == DeliveryType.PromiseDelivery)
            {
                if (criteria.DeliveryRange != null)
                {
                    if (criteria.DeliveryRange.BeginValue.HasValue)
                    {
                        query.Where(p => p.PromiseDelivery >= criteria.DeliveryRange.BeginValue.Value);
                    }
                    if (criteria.DeliveryRange.EndValue.HasValue)
                    {
                        query.Where(p => p.PromiseDelivery <= criteria.DeliveryRange.EndValue.Value);
                    }
                }
            }
            if (criteria.ProcessTechId.IsNotEmpty())
            {
                // The id text may list several ids separated by commas, so "a,b" accepts either
                // one. A report with no ProcessTechId never qualifies.
                List<string> ids = criteria.ProcessTechId.Split(',').ToList();
                query.Where(p => p.ProcessTechId != null && ids.Contains(p.ProcessTechId));
            }

            // 生产订单的状态(用户指定空表示不论指定了什么条件后都只显示未关闭和未下达的(用户未指定时同样返回这2种状态的订单)，用户指定了状态则按用户输入的查询之后只显示这种状态的订单)
            if (criteria.ProductOrderState != null)
            {
                query.Where(p => p.ProductOrderState == criteria.ProductOrderState.Value);
            }
            else
            {
                // 用户没有指定状态时，生产订单的状态需要是未下达或已开单;若用户没有指定相应工艺流程状态则也需要能通过条件筛选
                query.Where(p => p.ProductOrderState != ProductOrderState.AccountClosed && p.ProductOrderState != ProductOrderState.ProductOrderClosed)
                     .Where(p => p.ProcessTechOrderState == null || (int?)p.ProcessTechOrderState != ((int)ProcessTechOrderState.Closed));
            }

            // The count runs before anything is loaded, so an overly broad search fails with a
            // validation error instead of loading and enriching every row. Exactly 5000 rows is
            // still allowed.
            if (query.Count() > 5000)
            {
                throw new ValidationException("订单数据量过大，请添加查询过滤条件以减少搜索所得数据数量!");
            }

            EntityList<OrderFollowUpReport> datas = query.ToList();
            // These start empty. The first pass replaces all three through ref, so the second pass
            // reads the same lookups without calling the other controllers again.
            Dictionary<double, string> idAndUpCodeDic = new Dictionary<double, string>();
            Dictionary<double, string> idAndTopCodeDic = new Dictionary<double, string>();
            Dictionary<double, ProcTechOrderIdScheduleInfo> pTOrderIdScheduleInfoDic = new Dictionary<double, ProcTechOrderIdScheduleInfo>();
            // The first pass writes ScheduleFactory, ScheduleFactoryId, Workshop and WipResource
            // onto the loaded rows, and FilterDatasSecondTime needs those values.
            GetDatasAndReplenishInfo(datas, ref idAndUpCodeDic, ref idAndTopCodeDic, ref pTOrderIdScheduleInfoDic);

            List<string> idsToSelect = FilterDatasSecondTime(datas, criteria);
            // Querying again by Id lets ordering and paging run in the query over just the rows
            // that passed the in-memory filter.
            var returnDatas = this.Query<OrderFollowUpReport>().Where(p => idsToSelect.Contains(p.Id)).OrderBy(criteria.OrderInfoList).ToList(criteria.PagingInfo);
            // This call must come after the first one, because with doRT false nothing is fetched.
            // Every Id here came from datas, so its lookup keys were collected in the first pass.
            GetDatasAndReplenishInfo(returnDatas,ref idAndUpCodeDic,  ref idAndTopCodeDic, ref pTOrderIdScheduleInfoDic, false);

            return returnDatas;
        }


        /// <summary>
        /// When doRT is true, the method gathers the distinct product order, top order and process
        /// tech order ids and assigns the controllers' lookups to the ref parameters. When doRT is
        /// false, it only reads those lookups. Both modes copy the workshop, resource and schedule
        /// factory, but only the false mode writes codes, times and quantities.
        /// </summary>
        private void GetDatasAndReplenishInfo(EntityList<OrderFollowUpReport> reports, ref Dictionary<double, string> idAndUpCodeDic,
            ref Dictionary<double, string> idAndTopCodeDic, ref Dictionary<double, ProcTechOrderIdScheduleInfo> pTOrderIdScheduleInfoDic, bool doRT = true)
        {
            if (doRT)
            {
                // Product order ids of zero or less are not looked up.
                List<double> upOrderIds = reports.Where(p => p.ProductOrderId > 0).Select(p => p.ProductOrderId).Distinct().ToList();
                // TopOrder holds a numeric id as text at this point. double.Parse throws on text
                // that is not a number.
                List<double> topIds = reports.Where(p => p.TopOrder.IsNotEmpty()).Select(p => double.Parse(p.TopOrder)).Distinct().ToList();
                idAndUpCodeDic = AppRuntime.Service.Resolve<ProductOrderController>().GerUpOrderCodeByIds(upOrderIds);
                idAndTopCodeDic = AppRuntime.Service.Resolve<ProductOrderController>().GetCodesByIds(topIds);
                List<double> techOrderIds = reports.Where(p => p.ProcessTechOrderId.HasValue && p.ProcessTechOrderId.Value > 0).Select(p => p.ProcessTechOrderId.Value).Distinct().ToList();
                pTOrderIdScheduleInfoDic = AppRuntime.Service.Resolve<PlanTasks.PlanTaskController>().GetPlanTasksByTechOrderId(techOrderIds);
            }
            foreach (OrderFollowUpReport report in reports)
            {
                if (!doRT)
                {
                    string upOrder;
                    if (idAndUpCodeDic.TryGetValue(report.ProductOrderId, out upOrder))
                    {
                        report.UpOrder = upOrder;
                    }

                    if (report.TopOrder.IsNotEmpty())
                    {
                        // When the lookup misses, TryGetValue sets upOrder to null, so TopOrder is
                        // cleared rather than keeping the raw id.
                        idAndTopCodeDic.TryGetValue(double.Parse(report.TopOrder), out upOrder);
                        report.TopOrder = upOrder;
                    }
                }

                if (report.ProcessTechOrderId.HasValue)
                {
                    ProcTechOrderIdScheduleInfo scheinfo;
                    if (pTOrderIdScheduleInfoDic.TryGetValue(report.ProcessTechOrderId.Value, out scheinfo))
                    {
                        if (!doRT)
                        {
                            report.PlanStartTime = scheinfo.PlanStartTime;
                            report.PlanEndTime = scheinfo.PlanEndTime;
                            report.ActualStartTime = scheinfo.ActualStartTime;
                            report.ActualEndTime = scheinfo.ActualEndTime;
                            report.PlanQty = scheinfo.PlanQty;
                            report.DoneQty = scheinfo.DoneQty;
                            // Example: an OrderQty of 100 and a DoneQty of 120 give -20, which is
                            // stored as 0. When there is no OrderQty, NotDoneQty is left as it
                            // was.
                            if (report.OrderQty != null)
                            {
                                report.NotDoneQty = report.OrderQty.Value - report.DoneQty;
                                if (report.NotDoneQty < 0)
                                {
                                    report.NotDoneQty = 0;
                                }
                            }
                        }

                        // These are written in both passes. The first pass needs them for the
                        // factory, workshop and resource matching in FilterDatasSecondTime.
                        report.Workshop = scheinfo.WorkShopName;
                        report.WipResource = scheinfo.WipResourceName;
                        report.ScheduleFactory = scheinfo.FactoryName;
                        report.ScheduleFactoryId = scheinfo.FactoryId;
                    }
                }
            }

        }

        //得到看得见的订单是哪些
        private List<string> FilterDatasSecondTime(EntityList<OrderFollowUpReport> reports, OrderFollowUpReportCriteria criteria)
        {
            // A report is visible when its product factory id and its schedule factory id are each
            // either empty or in the user's authorised list. For example, product factory 3 with
            // no schedule factory passes when 3 is authorised.
            List<double> factoryIds = AppRuntime.Service.Resolve<Resources.Employees.EmployeeEnterpriseSelectController>().GetAuthorityFactoryId();
            var EnumerableReports = reports.Where(p => { return (!p.ProductFactoryId.HasValue || factoryIds.Contains(p.ProductFactoryId.Value)) && (!p.ScheduleFactoryId.HasValue || factoryIds.Contains(p.ScheduleFactoryId.Value)); });
            if (criteria.Factory.IsNotEmpty())
            {
                // When a factory criterion is given, rows with no scheduled factory are dropped.
                // This also keeps the string calls below away from null.
                EnumerableReports = EnumerableReports.Where(p => p.ScheduleFactory != null);
                if (criteria.Factory.StartsWith("%") && criteria.Factory.EndsWith("%"))
                {
                    // Both % marks are removed. "%abc%" (length 5) becomes "abc%" and then "abc".
                    string temp = criteria.Factory.Substring(1).Substring(0, criteria.Factory.Length - 2);
                    EnumerableReports = EnumerableReports.Where(p => { return p.ScheduleFactory.Contains(temp); });
                }
                else if (criteria.Factory.StartsWith("%"))
                {
                    string temp = criteria.Factory.Substring(1);
                    EnumerableReports = EnumerableReports.Where(p => { return p.ScheduleFactory.EndsWith(temp); });
                }
                else if (criteria.Factory.EndsWith("%"))
                {
                    string temp = criteria.Factory.Substring(0, criteria.Factory.Length - 1);
                    EnumerableReports = EnumerableReports.Where(p => { return p.ScheduleFactory.StartsWith(temp); });
                }
                else
                {
                    // With no % mark, the name must match exactly, including case.
                    EnumerableReports = EnumerableReports.Where(p => { return p.ScheduleFactory.Equals(criteria.Factory); });
                }
            }
            if (criteria.Workshop.IsNotEmpty())
            {
                EnumerableReports = EnumerableReports.Where(p => p.Workshop != null);
                if (criteria.Workshop.StartsWith("%") && criteria.Workshop.EndsWith("%"))
                {
                    string temp = criteria.Workshop.Substring(1).Substring(0, criteria.Workshop.Length - 2);
                    // Workshop can hold several names separated by commas, and a row matches when
                    // any one name matches. For example, "W1,W2" with "%2" matches because of W2.
                    EnumerableReports = EnumerableReports.Where(p => { return p.Workshop.Split(',').Any(p1 => p1.Contains(temp)); });
                }
                else if (criteria.Workshop.StartsWith("%"))
                {
                    string temp = criteria.Workshop.Substring(1);
                    EnumerableReports = EnumerableReports.Where(p => { return p.Workshop.Split(',').Any(p1 => p1.EndsWith(temp)); });
                }
                else if (criteria.Workshop.EndsWith("%"))
                {
                    string temp = criteria.Workshop.Substring(0, criteria.Workshop.Length - 1);
                    EnumerableReports = EnumerableReports.Where(p => { return p.Workshop.Split(',').Any(p1 => p1.StartsWith(temp)); });
                }
                else
                {
                    EnumerableReports = EnumerableReports.Where(p => { return p.Workshop.Split(',').Any(p1 => p1.Equals(criteria.Workshop)); });
                }
            }
            if (criteria.WipResource.IsNotEmpty())
            {
                // Same matching rules as Workshop: null values are dropped, % marks choose
                // contains, ends-with or starts-with, and any comma-separated segment may match.
                EnumerableReports = EnumerableReports.Where(p => p.WipResource != null);
                if (criteria.WipResource.StartsWith("%") && criteria.WipResource.EndsWith("%"))
                {
                    string temp = criteria.WipResource.Substring(1).Substring(0, criteria.WipResource.Length - 2);
                    EnumerableReports = EnumerableReports.Where(p => { return p.WipResource.Split(',').Any(p1 => p1.Contains(temp)); });
                }
                else if (criteria.WipResource.StartsWith("%"))
                {
                    string temp = criteria.WipResource.Substring(1);
                    EnumerableReports = EnumerableReports.Where(p => { return p.WipResource.Split(',').Any(p1 => p1.EndsWith(temp)); });
                }
                else if (criteria.WipResource.EndsWith("%"))
                {
                    string temp = criteria.WipResource.Substring(0, criteria.WipResource.Length - 1);
                    EnumerableReports = EnumerableReports.Where(p => { return p.WipResource.Split(',').Any(p1 => p1.StartsWith(temp)); });
                }
                else
                {
                    EnumerableReports = EnumerableReports.Where(p => { return p.WipResource.Split(',').Any(p1 => p1.Equals(criteria.WipResource)); });
                }
            }
            // The deferred Where chain is evaluated once here, and only the Ids are kept.
            return EnumerableReports.Select(p => p.Id).ToList();
        }
    }
}
