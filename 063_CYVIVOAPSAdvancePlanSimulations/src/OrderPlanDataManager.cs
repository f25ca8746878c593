/*
 * Builds the order-plan rows shown for the simulation from loading data held in two dictionaries,
 * plan orders and formal orders, using lookup dictionaries and the facility pool to fill in names.
 * SearchOrderPlans filters that data by visibility, text patterns and date ranges, collects the
 * matching product order ids and hands them to MappingOrderPlans, which rebuilds OrderPlanList
 * through AssignOrderPlans. AssignOrderPlans groups rows by product order and emits one parent
 * plan per order followed by its process-tech child plans, linked by ParentID. AddOrderPlan
 * appends plans for orders not yet in the list, and HasChanged reports whether any built plan
 * carries a change flag.
 */
using CYVIVO.APS.AdvancePlan.Simulations.OrderPlans;
using CYVIVO.APS.AdvancePlan.Simulations.Pool;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Resources.ProcessTechs;
using System;
using System.Collections.Generic;
using System.Linq;
using ScheduleOperateTypes = CYVIVO.APS.Common.Schedulings.DBOperateType;

namespace CYVIVO.APS.AdvancePlan.Simulations
{
    /// <summary>
    /// 用于保存显示实际操作产生的订单计划
    /// </summary>
    public class OrderPlanDataManager
    {
        public static string SplitKey
        {
            get
            {
                return "|";
            }
        }

        /// <summary>
        /// 相关产品型号Dictionary
        /// </summary>
        public Dictionary<double, ProductModel> DicProductModel { get; set; }

        /// <summary>
        /// 相关客户Dictionary
        /// </summary>
        public Dictionary<double, SimpleCustomerViewModel> DicCustomer { get; set; }

        /// <summary>
        /// 相关工序类型Dictionary
        /// </summary>
        public Dictionary<double, ProcessTechType> DicProcessTechType { get; set; }

        /// <summary>
        /// 相关工序Dictionary
        /// </summary>
        public Dictionary<double, ProcessTech> DicProcessTech { get; set; }

        /// <summary>
        /// 相关物料Dictionary
        /// </summary>
        public Dictionary<double, SimpleItemInfo> DicSimpleItemInfo { get; set; }

        /// <summary>
        /// 产能资源池
        /// </summary>
        public FacilityPool FaPool { get; set; }

        /// <summary>
        /// 计划晶片订单数据源
        /// </summary>
        public Dictionary<double, APLoadingData> DicPlanData { get; set; }

        /// <summary>
        /// 正式晶片订单数据源
        /// </summary>
        public Dictionary<double, APLoadingData> DicPoData { get; set; }

        /// <summary>
        /// 保存结果集DataSource-晶片订单计划信息
        /// </summary>
        public List<OrderPlan> OrderPlanList { get; set; }

        /// <summary>
        /// 数据修改标志
        /// </summary>
        public bool HasChanged
        {
            get
            {
                // True as soon as one plan in the list, parent or child, has an OperateType other
                // than NoChange; an empty list gives false.
                return OrderPlanList.Any(p => p.OperateType != ScheduleOperateTypes.NoChange);
            }
        }

        /// <summary>
        /// 根据条件检索晶片订单计划
        /// </summary>
        /// <param name="orderPlanQuery">晶片订单计划查询条件</param>
        public void SearchOrderPlans(OrderPlanQuery orderPlanQuery)
        {
            // Plan and formal order rows are searched together, so one query can return orders
            // from either source.
            var searchDataList = new List<APLoadingData>();
            searchDataList.AddRange(DicPlanData.Values);
            searchDataList.AddRange(DicPoData.Values);

            //1.根据查询处理屏蔽的产能组和职场, 对数据源进行初步筛选
            var resourceGroupIds = FaPool.GetVisibleResourceGroupId();
            var factoryIds = FaPool.GetVisibleFactoryId();
            // Only rows whose factory and resource group are both visible in the pool pass; a row
            // in a visible factory but a hidden group is dropped.
            var sourceDataList = searchDataList.Where(p => factoryIds.Contains(p.FacotryId) && resourceGroupIds.Contains(p.ResourceGroupId));

            //2.模糊检索
            sourceDataList = ObscureSearchOrderPlans(sourceDataList, orderPlanQuery);

            //3.多条件检索
            //3.1 客户预计出货时间
            if (orderPlanQuery.RequireDeliveryStart.HasValue) sourceDataList = sourceDataList.Where(p => p.RequireDelivery >= orderPlanQuery.RequireDeliveryStart.Value);
            if (orderPlanQuery.RequireDeliveryEnd.HasValue) sourceDataList = sourceDataList.Where(p => p.RequireDelivery <= orderPlanQuery.RequireDeliveryEnd.Value);
            //3.2 预计交货时间
            if (orderPlanQuery.PromiseDeliveryStart.HasValue) sourceDataList = sourceDataList.Where(p => p.PromiseDelivery >= orderPlanQuery.PromiseDeliveryStart.Value);
            if (orderPlanQuery.PromiseDeliveryEnd.HasValue) sourceDataList = sourceDataList.Where(p => p.PromiseDelivery <= orderPlanQuery.PromiseDeliveryEnd.Value);
            //3.3 建议开始时间
            if (orderPlanQuery.SuggestStart.HasValue) sourceDataList = sourceDataList.Where(p => p.SuggestStart >= orderPlanQuery.SuggestStart.Value);
            if (orderPlanQuery.SuggestEnd.HasValue) sourceDataList = sourceDataList.Where(p => p.SuggestStart <= orderPlanQuery.SuggestEnd.Value);

            //4.检索得到的订单ID拼接最后展示的数据
            var searchOrderPlanList = sourceDataList.Select(p => p.ProductOrderId).Distinct().ToList();
            // The rebuild takes every row of each matched order from both dictionaries, not only
            // the rows that passed the filters, so an order is shown whole even if just one of its
            // rows matched.
            MappingOrderPlans(searchOrderPlanList);
        }

        /// <summary>
        /// Applies the text and status criteria of the query one by one, each narrowing the
        /// sequence further; a criterion left empty or null adds no filter.
        /// </summary>
        protected IEnumerable<APLoadingData> ObscureSearchOrderPlans(IEnumerable<APLoadingData> searchDataList, OrderPlanQuery orderPlanQuery)
        {
            //1.模糊检索 ==>条件检索支持%
            if (!string.IsNullOrEmpty(orderPlanQuery.ProductOrderCode))
            {
                // A leading or trailing % turns the field into a substring match: Trim removes
                // every % at both ends, so "%12%" and "12%" both become "12" and match any code
                // containing "12", not only codes starting with it. A % in the middle stays a
                // literal character.
                if (orderPlanQuery.ProductOrderCode.StartsWith("%") || orderPlanQuery.ProductOrderCode.EndsWith("%"))
                {
                    // The trimmed value is written back into the caller's query object, so the
                    // same query no longer carries the % once this returns.
                    orderPlanQuery.ProductOrderCode = orderPlanQuery.ProductOrderCode.Trim('%');
                    searchDataList = searchDataList.Where(p => p.ProductOrderCode.Contains(orderPlanQuery.ProductOrderCode));
                }
                else
                {
                    // Without a % the code must equal the text exactly, case included.
                    searchDataList = searchDataList.Where(p => p.ProductOrderCode == orderPlanQuery.ProductOrderCode);
                }
            }

            // 添加一个客户订单号的查询条件
            if (!string.IsNullOrEmpty(orderPlanQuery.SaleNo))
            {
                if (orderPlanQuery.SaleNo.StartsWith("%") || orderPlanQuery.SaleNo.EndsWith("%"))
                {
                    orderPlanQuery.SaleNo = orderPlanQuery.SaleNo.Trim('%');
                    // Rows with an empty sale number are excluded before the substring test.
                    searchDataList = searchDataList.Where(p => p.SaleNo.IsNotEmpty() && p.SaleNo.Contains(orderPlanQuery.SaleNo));
                }
                else
                {
                    searchDataList = searchDataList.Where(p => p.SaleNo.IsNotEmpty() && p.SaleNo.Contains(orderPlanQuery.SaleNo));
                }
            }
            //物料ID
            if (!string.IsNullOrEmpty(orderPlanQuery.ItemCode))
            {
                if (orderPlanQuery.ItemCode.StartsWith("%") || orderPlanQuery.ItemCode.EndsWith("%"))
                {
                    orderPlanQuery.ItemCode = orderPlanQuery.ItemCode.Trim('%');
                    // A pattern matches against both item code and item name in the item lookup,
                    // and each hit yields an item id.
                    var searchItemIds = DicSimpleItemInfo.Values.Where(p => p.ItemCode.Contains(orderPlanQuery.ItemCode) || p.ItemName.Contains(orderPlanQuery.ItemCode)).Select(p => p.ItemId).Distinct().ToList();
                    // The ids were made distinct first because ToDictionary throws on a duplicate
                    // key; the dictionary only serves as a fast membership set.
                    var dicItemIds = searchItemIds.ToDictionary(p => p);
                    // A row passes if either its own item or its process item is among the matched
                    // ids.
                    searchDataList = searchDataList.Where(p => dicItemIds.ContainsKey(p.ItemId) || p.ProcessItemId.HasValue && dicItemIds.ContainsKey(p.ProcessItemId.Value));
                }
                else
                {
                    // Exact text takes only the first item whose code or name equals it; if none
                    // does, FirstOrDefault yields 0 and only rows whose item or process item id is
                    // 0 pass.
                    var searchItemId = DicSimpleItemInfo.Values.Where(p => p.ItemCode == orderPlanQuery.ItemCode || p.ItemName == orderPlanQuery.ItemCode).Select(p => p.ItemId).FirstOrDefault();
                    searchDataList = searchDataList.Where(p => p.ItemId == searchItemId || p.ProcessItemId.HasValue && p.ProcessItemId.Value == searchItemId);
                }
            }
            //订单复核状态
            if (orderPlanQuery.ReviewStatus.HasValue)
            {
                searchDataList = searchDataList.Where(p => p.ReviewStatus == orderPlanQuery.ReviewStatus.Value);
            }
            //订单执行状态
            if (orderPlanQuery.OrderStatus.HasValue)
            {
                // The status enum is compared through its integer value, since the row stores the
                // state as an int.
                searchDataList = searchDataList.Where(p => p.OrderState == (int)orderPlanQuery.OrderStatus.Value);
            }
            //产品型号
            if (!string.IsNullOrEmpty(orderPlanQuery.ProductModel))
            {
                // Holds nullable ids so the list can be compared directly with the nullable model
                // ids on the rows.
                var productModelIds = new List<double?>();
                if (orderPlanQuery.ProductModel.StartsWith("%") || orderPlanQuery.ProductModel.EndsWith("%"))
                {
                    orderPlanQuery.ProductModel = orderPlanQuery.ProductModel.Trim('%');
                    productModelIds.AddRange(DicProductModel.Values.Where(p => p.Code.Contains(orderPlanQuery.ProductModel) || p.Name.Contains(orderPlanQuery.ProductModel)).Select(p => (double?)p.Id).Distinct());
                }
                else
                {
                    productModelIds.AddRange(DicProductModel.Values.Where(p => p.Code == orderPlanQuery.ProductModel || p.Name == orderPlanQuery.ProductModel).Select(p => (double?)p.Id).Distinct());
                }
                // A row passes when either its process model or its product model is among the
                // matched ids; with no matched model no row passes.
                searchDataList = searchDataList.Where(p => productModelIds.Contains(p.ProcessModelId) || productModelIds.Contains(p.ModelId));
            }
            //客户
            if (!string.IsNullOrEmpty(orderPlanQuery.Customer))
            {
                var customerIds = new List<double?>();
                if (orderPlanQuery.Customer.StartsWith("%") || orderPlanQuery.Customer.EndsWith("%"))
                {
                    orderPlanQuery.Customer = orderPlanQuery.Customer.Trim('%');
                    // Customers are matched by code or name, the same way as product models.
                    customerIds.AddRange(DicCustomer.Values.Where(p => p.Code.Contains(orderPlanQuery.Customer) || p.Name.Contains(orderPlanQuery.Customer)).Select(p => (double?)p.Id).Distinct());
                }
                else
                {
                    customerIds.AddRange(DicCustomer.Values.Where(p => p.Code == orderPlanQuery.Customer || p.Name == orderPlanQuery.Customer).Select(p => (double?)p.Id).Distinct());
                }
                // Rows with no customer id never match, because null is not in the list of matched
                // ids.
                searchDataList = searchDataList.Where(p => customerIds.Contains(p.CustomerId));
            }
            //母批号
            if (!string.IsNullOrEmpty(orderPlanQuery.TopOrderCode))
            {
                if (orderPlanQuery.TopOrderCode.StartsWith("%") || orderPlanQuery.TopOrderCode.EndsWith("%"))
                {
                    orderPlanQuery.TopOrderCode = orderPlanQuery.TopOrderCode.Trim('%');
                    // Top order codes use the same % rule as the other text fields.
                    searchDataList = searchDataList.Where(p => p.TopOrderCode.Contains(orderPlanQuery.TopOrderCode));
                }
                else
                {
                    searchDataList = searchDataList.Where(p => p.TopOrderCode == orderPlanQuery.TopOrderCode);
                }
            }
            return searchDataList;
        }

        /// <summary>
        /// 根据晶片订单ID拼接晶片订单计划信息
        /// </summary>
        /// <param name="productOrderIds">晶片订单ID</param>
        public void MappingOrderPlans(List<double> productOrderIds)
        {
            // Empties the current result set, or creates it, so the list exists before
            // AssignOrderPlans runs and holds only this search's plans.
            if (OrderPlanList == null) OrderPlanList = new List<OrderPlan>();
            else OrderPlanList.Clear();
            var allDataList = new List<APLoadingData>();
            allDataList.AddRange(DicPlanData.Values);
            allDataList.AddRange(DicPoData.Values);
            // Membership is tested with a linear Contains on the id list for every row.
            var planOrderDataList = allDataList.Where(p => productOrderIds.Contains(p.ProductOrderId)).ToList();
            AssignOrderPlans(planOrderDataList);
        }

        /// <summary>
        /// Converts loading rows into plans; with isAppend false the existing list is replaced,
        /// with true new plans are added after it. When the list is still null it is only created
        /// and orderList is not converted, so callers make sure the list exists first.
        /// </summary>
        public void AssignOrderPlans(List<APLoadingData> orderList, bool isAppend = false)
        {
            if (OrderPlanList == null)
            {
                OrderPlanList = new List<OrderPlan>();
            }
            else
            {
                if (!isAppend && OrderPlanList != null)
                {
                    OrderPlanList.Clear();
                }
                var newOrderPlanList = new List<OrderPlan>();
                // One group per product order id; rows of the same order from either source fall
                // into the same group.
                var newOpGroups = orderList.GroupBy(p => p.ProductOrderId).ToList();
                foreach (var newOpGroup in newOpGroups)
                {
                    // The first row of the group supplies the order-level fields of the parent
                    // plan, so those fields are taken as equal across the group's rows.
                    var poOrderPlan = CreatePoOrderPlan(newOpGroup.First());
                    newOrderPlanList.Add(poOrderPlan);

                    var ptOrderPlans = new List<OrderPlan>();
                    foreach (var newOrderData in newOpGroup)
                    {
                        // Each row may give several child plans, one per resource group when it is
                        // a bottleneck row.
                        var newOrderPlans = CreatePTOrderPlan(newOrderData, poOrderPlan);
                        ptOrderPlans.AddRange(newOrderPlans);
                    }
                    //若该母订单下的子订单有更改过,则将母订单更改标志改为true
                    if (ptOrderPlans.Any(p => p.OperateType != ScheduleOperateTypes.NoChange)) poOrderPlan.MarkChanged(false);

                    // With children the parent's suggested range spans their calculated dates,
                    // e.g. child starts on the 3rd and 5th and ends on the 8th and 10th give the
                    // parent 3rd to 10th; without children the values from the first row remain.
                    if (ptOrderPlans.Count > 0)
                    {
                        poOrderPlan.SuggestStart = ptOrderPlans.Min(p => p.CalStartDate);
                        poOrderPlan.SuggestEnd = ptOrderPlans.Max(p => p.CalEndDate);
                    }
                    // The parent counts as scheduled only when every child is; with no children
                    // All returns true.
                    poOrderPlan.IsScheduling = ptOrderPlans.All(p => p.IsScheduling);
                    // Children follow their parent in the list, so each order appears as parent
                    // then its process-tech plans.
                    newOrderPlanList.AddRange(ptOrderPlans);
                }

                // Relations are generated over the new plans only, before they join the list, so
                // appended plans are not related to plans already there.
                var orderPlanRel = new OrderPlanRel(newOrderPlanList);
                orderPlanRel.GenerateRel();
                OrderPlanList.AddRange(newOrderPlanList);
            }
        }

        /// <summary>
        /// 新增订单计划
        /// </summary>
        /// <param name="poIds">订单ID</param>
        public void AddOrderPlan(List<double> poIds)
        {
            // 获取全部的订单数据
            var allDataList = new List<APLoadingData>();
            // Both sources are scanned, as in the search, so an id from either dictionary can be
            // added.
            allDataList.AddRange(DicPlanData.Values);
            allDataList.AddRange(DicPoData.Values);

            // 获取订单计划所有的订单id
            var existsPoIds = this.OrderPlanList.Select(p => p.ProductOrderId).Distinct().ToList();

            // 过滤要新增的订单
            var addPoIds = poIds.Where(p => !existsPoIds.Contains(p)).ToList();
            // Every row of each new order is taken, giving the grouping in AssignOrderPlans the
            // full set for the order.
            var newOrderDataList = allDataList.Where(p => addPoIds.Contains(p.ProductOrderId)).ToList();
            // Appending keeps the current plans; only the new orders are grouped and converted.
            AssignOrderPlans(newOrderDataList, true);
        }

        /// <summary>晶片订单计划：检索匹配的订单计划集合
        /// </summary>
        /// <param name="op">指定的晶片订单计划</param>
        /// <returns>订单计划集合</returns>
        public List<OrderPlan> GetRelOrderByTopOrder(OrderPlan op)
        {
            // Matches plans of the same kind, parent or child, sharing the top order id; op itself
            // is included when it is in the list.
            return this.OrderPlanList.Where(p => p.OrderPlanType == op.OrderPlanType && p.TopOrderId == op.TopOrderId).ToList();
        }

        /// <summary>封装APLoadingData转为晶片订单计划
        /// </summary>
        /// <param name="apLoadingData">排程装载数据</param>
        /// <returns>晶片订单计划</returns>
        private OrderPlan CreatePoOrderPlan(APLoadingData apLoadingData)
        {
            // The factory name dictionary is fetched from the pool on every call, once per order.
            var dicFactory = this.FaPool.GetFactoryNameDic();
            SimpleCustomerViewModel customer = null;
            ProductModel productModel = null;

            var orderPlan = new OrderPlan();
            // The operate type comes from the loading row, which later drives the HasChanged check
            // and the parent flag in AssignOrderPlans.
            orderPlan.SetOperateType(apLoadingData);
            orderPlan.ProductOrderId = apLoadingData.ProductOrderId;
            orderPlan.OrderPlanType = OrderPlanType.ProductOrder;
            orderPlan.CustomerName = "";
            orderPlan.CustomerId = apLoadingData.CustomerId.GetValueOrDefault();
            orderPlan.AppointFactoryId = apLoadingData.AppointFactoryId;
            orderPlan.ArrivalDate = apLoadingData.ArrivalDate;
            orderPlan.ItemId = apLoadingData.ItemId;
            if (apLoadingData.CustomerId.HasValue && this.DicCustomer.TryGetValue(apLoadingData.CustomerId.Value, out customer) && customer != null)
            {
                orderPlan.CustomerName = customer.Name;
            }
            orderPlan.NodeNumber = apLoadingData.NodeNumber;
            orderPlan.FacotryName = "";
            orderPlan.FacotryId = apLoadingData.FacotryId;
            // A factory missing from the dictionary leaves the name empty rather than throwing.
            if (dicFactory.ContainsKey(apLoadingData.FacotryId)) orderPlan.FacotryName = dicFactory[apLoadingData.FacotryId];
            orderPlan.ProductOrderState = (ProductOrderState)apLoadingData.OrderState;
            orderPlan.SaleNo = apLoadingData.SaleNo;
            orderPlan.RequireDelivery = apLoadingData.RequireDelivery;
            // The promise delivery is taken from the calculated end date only when one exists;
            // otherwise the plan keeps its own default.
            if (apLoadingData.CalEndDate.HasValue) orderPlan.PromiseDelivery = apLoadingData.CalEndDate.Value;
            orderPlan.Priority = apLoadingData.Priority;
            orderPlan.ReviewStatus = apLoadingData.ReviewStatus;
            orderPlan.RealStatus = apLoadingData.RealStatus;
            orderPlan.IsScheduling = apLoadingData.IsScheduling;
            orderPlan.IsLocked = apLoadingData.IsLocked;
            // For a parent plan the order id and code are the product order's, unlike child plans
            // which use the process-tech order.
            orderPlan.OrderId = apLoadingData.ProductOrderId;
            orderPlan.Code = apLoadingData.ProductOrderCode;

            SimpleItemInfo item = null;
            // The parent's item comes from ItemId, while children use ProcessItemId; an unknown id
            // leaves code and name unset.
            if (DicSimpleItemInfo.TryGetValue(apLoadingData.ItemId, out item) == true)
            {
                orderPlan.ItemCode = item.ItemCode;
                orderPlan.ItemName = item.ItemName;
            }

            orderPlan.ProductModelId = apLoadingData.ModelId;
            orderPlan.ProductModel = "";
            if (apLoadingData.ModelId.HasValue && this.DicProductModel.TryGetValue(apLoadingData.ModelId.Value, out productModel) && productModel != null)
                orderPlan.ProductModel = productModel.Name;
            orderPlan.Qty = apLoadingData.Qty;
            // Parent plans carry no process tech, so type, name and tech id are zeroed or emptied.
            orderPlan.ProcessTechTypeId = 0;
            orderPlan.ProcessTechTypeName = "";
            orderPlan.ProcessTechId = 0;
            orderPlan.ProcessTechOrderState = (ProcessTechOrderState)apLoadingData.ProcessOrderState;
            orderPlan.SuggestStart = apLoadingData.SuggestStart;
            orderPlan.SuggestEnd = apLoadingData.SuggestEnd;
            orderPlan.RawMaterialDate = apLoadingData.RawMaterialDate;
            orderPlan.AssignBasis = apLoadingData.AssignBasis;
            orderPlan.TopOrderId = apLoadingData.TopOrderId;
            orderPlan.TopOrderCode = apLoadingData.TopOrderCode;
            // The parent is not tied to a single loading row, so it gets a fresh Guid as its
            // loading data id.
            orderPlan.LoadingDataId = System.Guid.NewGuid().ToString();
            orderPlan.ID = System.Guid.NewGuid().ToString();
            // "-1" marks a top-level plan; child plans set ParentID to this plan's ID.
            orderPlan.ParentID = "-1";

            return orderPlan;
        }

        /// <summary>封装APLoadingData转为工艺订单计划
        /// </summary>
        /// <param name="apLoadingData">排程装载数据</param>
        /// <returns>工艺订单计划</returns>
        private List<OrderPlan> CreatePTOrderPlan(APLoadingData apLoadingData, OrderPlan parentOrder)
        {
            // Resource group names are looked up from the pool; a group missing from it leaves the
            // name unset.
            var dicResourceGroup = this.FaPool.GetResourceGroupNameDic();

            var groupPlans = new List<OrderPlan>();
            // Bottleneck rows split into one plan per resource group when they have detail data;
            // other rows always give exactly one plan.
            if (apLoadingData.IsBottleneck)
            {
                if (apLoadingData.LoadingDetails != null && apLoadingData.LoadingDetails.Count > 0)
                {
                    // Detailed loadings are grouped by resource group, e.g. details for group A
                    // dated the 2nd and 4th with amounts 10 and 20 give a plan for A from the 2nd
                    // to the 4th with quantity 30.
                    var resourceGroupGroups = apLoadingData.LoadingDetails.GroupBy(p => p.ResourceGroupId).ToList();
                    foreach (var resourceGroupGroup in resourceGroupGroups)
                    {
                        var newOrderPlan = this.APLoadingDataToPTOrderPlan(apLoadingData);
                        newOrderPlan.ResourceGroupId = resourceGroupGroup.Key;
                        if (dicResourceGroup.ContainsKey(newOrderPlan.ResourceGroupId)) newOrderPlan.ResourceGroupName = dicResourceGroup[newOrderPlan.ResourceGroupId];
                        newOrderPlan.SuggestStart = resourceGroupGroup.Min(p => p.LoadingDate);
                        newOrderPlan.SuggestEnd = resourceGroupGroup.Max(p => p.LoadingDate);
                        newOrderPlan.Qty = resourceGroupGroup.Sum(p => p.PlanAmount);
                        newOrderPlan.ParentID = parentOrder == null ? "-1" : parentOrder.ID;
                        groupPlans.Add(newOrderPlan);
                    }
                }
                else if (apLoadingData.InitLoadingDetail != null && apLoadingData.InitLoadingDetail.Count > 0)
                {
                    // Without detailed loadings the initial details are used: quantities are
                    // summed per group, but every group gets the row's process suggested dates.
                    var resourceGroupGroups = apLoadingData.InitLoadingDetail.GroupBy(p => p.ResourceGroupID).ToList();
                    foreach (var resourceGroupGroup in resourceGroupGroups)
                    {
                        var newOrderPlan = this.APLoadingDataToPTOrderPlan(apLoadingData);
                        newOrderPlan.ResourceGroupId = resourceGroupGroup.Key;
                        if (dicResourceGroup.ContainsKey(newOrderPlan.ResourceGroupId)) newOrderPlan.ResourceGroupName = dicResourceGroup[newOrderPlan.ResourceGroupId];
                        newOrderPlan.SuggestStart = apLoadingData.ProcessSuggestStart;
                        newOrderPlan.SuggestEnd = apLoadingData.ProcessSuggestEnd;
                        newOrderPlan.Qty = resourceGroupGroup.Sum(p => p.PlanAmount);
                        newOrderPlan.ParentID = parentOrder == null ? "-1" : parentOrder.ID;
                        groupPlans.Add(newOrderPlan);
                    }
                }
                else
                {
                    // A bottleneck row with no details of either kind gives one plan on its own
                    // resource group, which becomes 0 when unset.
                    var newOrderPlan = this.APLoadingDataToPTOrderPlan(apLoadingData);
                    newOrderPlan.ResourceGroupId = apLoadingData.ResourceGroupId.GetValueOrDefault();
                    if (dicResourceGroup.ContainsKey(newOrderPlan.ResourceGroupId)) newOrderPlan.ResourceGroupName = dicResourceGroup[newOrderPlan.ResourceGroupId];
                    newOrderPlan.SuggestStart = apLoadingData.ProcessSuggestStart;
                    newOrderPlan.SuggestEnd = apLoadingData.ProcessSuggestEnd;
                    newOrderPlan.Qty = apLoadingData.Amount;
                    newOrderPlan.ParentID = parentOrder == null ? "-1" : parentOrder.ID;
                    groupPlans.Add(newOrderPlan);
                }
            }
            else
            {
                var newOrderPlan = this.APLoadingDataToPTOrderPlan(apLoadingData);
                // Non-bottleneck rows require a resource group id; Value throws
                // InvalidOperationException when it is null.
                newOrderPlan.ResourceGroupId = apLoadingData.ResourceGroupId.Value;
                if (dicResourceGroup.ContainsKey(newOrderPlan.ResourceGroupId)) newOrderPlan.ResourceGroupName = dicResourceGroup[newOrderPlan.ResourceGroupId];
                // Suggested dates are only overwritten when present, otherwise the values left by
                // the base conversion remain.
                if (apLoadingData.ProcessSuggestStart.HasValue) newOrderPlan.SuggestStart = apLoadingData.ProcessSuggestStart.Value;
                if (apLoadingData.ProcessSuggestEnd.HasValue) newOrderPlan.SuggestEnd = apLoadingData.ProcessSuggestEnd.Value;
                newOrderPlan.Qty = apLoadingData.Amount;
                newOrderPlan.ParentID = parentOrder == null ? "-1" : parentOrder.ID;
                groupPlans.Add(newOrderPlan);
            }
            return groupPlans;
        }

        /// <summary>封装APLoadingData转为工艺订单计划实体基类信息
        /// </summary>
        /// <param name="apLoadingData">排程装载数据</param>
        /// <returns>工艺订单计划实体</returns>
        private OrderPlan APLoadingDataToPTOrderPlan(APLoadingData apLoadingData)
        {
            var dicFactory = this.FaPool.GetFactoryNameDic();
            ProcessTechType pType = null;
            SimpleCustomerViewModel customer = null;
            ProductModel productModel = null;

            var orderPlan = new OrderPlan();
            orderPlan.SetOperateType(apLoadingData);
            orderPlan.ProductOrderId = apLoadingData.ProductOrderId;
            orderPlan.OrderPlanType = OrderPlanType.ProcessTechOrder;
            orderPlan.CustomerName = "";
            orderPlan.CustomerId = apLoadingData.CustomerId.GetValueOrDefault();
            orderPlan.AppointFactoryId = apLoadingData.AppointFactoryId;
            orderPlan.ArrivalDate = apLoadingData.ArrivalDate;
            orderPlan.ItemId = apLoadingData.ItemId;
            if (apLoadingData.CustomerId.HasValue && this.DicCustomer.TryGetValue(apLoadingData.CustomerId.Value, out customer) && customer != null)
            {
                orderPlan.CustomerName = customer.Name;
            }
            orderPlan.NodeNumber = apLoadingData.NodeNumber;
            orderPlan.FacotryName = "";
            orderPlan.FacotryId = apLoadingData.FacotryId;
            if (dicFactory.ContainsKey(apLoadingData.FacotryId)) orderPlan.FacotryName = dicFactory[apLoadingData.FacotryId];
            orderPlan.ProductOrderState = (ProductOrderState)apLoadingData.OrderState;
            orderPlan.SaleNo = apLoadingData.SaleNo;
            orderPlan.RequireDelivery = apLoadingData.RequireDelivery;
            if (apLoadingData.CalEndDate.HasValue) orderPlan.PromiseDelivery = apLoadingData.CalEndDate.Value;
            orderPlan.Priority = apLoadingData.Priority;
            orderPlan.ReviewStatus = apLoadingData.ReviewStatus;
            orderPlan.RealStatus = apLoadingData.RealStatus;
            orderPlan.IsScheduling = apLoadingData.IsScheduling;
            orderPlan.IsLocked = apLoadingData.IsLocked;
            orderPlan.OrderId = apLoadingData.ProcessTechOrderId;
            orderPlan.Code = apLoadingData.ProcessTechOrderCode;

            SimpleItemInfo item = null;
            // Child plans show the process item and process model rather than the order's own item
            // and model.
            if (apLoadingData.ProcessItemId.HasValue && DicSimpleItemInfo.TryGetValue(apLoadingData.ProcessItemId.Value, out item) == true)
            {
                orderPlan.ItemCode = item.ItemCode;
                orderPlan.ItemName = item.ItemName;
            }

            orderPlan.ProductModelId = apLoadingData.ProcessModelId;
            orderPlan.ProductModel = "";
            if (apLoadingData.ProcessModelId.HasValue && this.DicProductModel.TryGetValue(apLoadingData.ProcessModelId.Value, out productModel) && productModel != null)
                orderPlan.ProductModel = productModel.Name;
            orderPlan.Qty = apLoadingData.Amount;
            orderPlan.ProcessTechTypeId = apLoadingData.ProcessTechTypeId;
            orderPlan.ProcessTechTypeName = "";
            // An unknown process tech type leaves the type name empty.
            if (DicProcessTechType.TryGetValue(apLoadingData.ProcessTechTypeId, out pType) && pType != null) orderPlan.ProcessTechTypeName = pType.Name;
            orderPlan.ProcessTechId = apLoadingData.ProcessTechId;
            orderPlan.ProcessTechOrderState = (ProcessTechOrderState)apLoadingData.ProcessOrderState;
            orderPlan.StartDate = apLoadingData.Start;
            orderPlan.EndDate = apLoadingData.End;
            orderPlan.RawMaterialDate = apLoadingData.ProcessRawMaterialDate;
            // Children carry no assignment basis or top order code; the top order id is kept so
            // GetRelOrderByTopOrder can find siblings.
            orderPlan.AssignBasis = string.Empty;
            orderPlan.TopOrderId = apLoadingData.TopOrderId;
            orderPlan.TopOrderCode = string.Empty;
            orderPlan.NextProcessTechOrderId = apLoadingData.NextProcessTechOrderId;
            orderPlan.ProductRelation = apLoadingData.ProductRelation;
            orderPlan.CruxCompleteDate = apLoadingData.CruxCompleteDate;
            // Scheduled plans take the resource from the row (0 if unset); unscheduled ones fall
            // back to the pool's default facility for the tech type and factory, and keep the
            // default ResId if the pool has none.
            if (orderPlan.IsScheduling) orderPlan.ResId = apLoadingData.ResID.GetValueOrDefault();
            else
            {
                var defaultFa = this.FaPool.GetDefaultFacility(orderPlan.ProcessTechTypeId, orderPlan.FacotryId);
                if (defaultFa != null) orderPlan.ResId = defaultFa.ID;
            }
            // Unlike parents, a child keeps the id of the loading row it came from, while its own
            // ID is a new Guid that can serve as ParentID for nothing below it.
            orderPlan.LoadingDataId = apLoadingData.ID.ToString();
            orderPlan.ID = System.Guid.NewGuid().ToString();
            return orderPlan;
        }

        /// <summary>
        /// Empties the result list in place; afterwards HasChanged is false and AddOrderPlan treats
        /// every id as new.
        /// </summary>
        public void ClearOrderPlan()
        {
            this.OrderPlanList.Clear();
        }
    }
}
