/*
 * Expands production orders into a tree of child production orders built from their product BOMs,
 * and saves the result. ExpandProductOrder runs three steps in a fixed order. Validate reads the
 * orders and rejects any that already have relations or are scheduled. Load fills the instance
 * caches: BOM, property-value and forbid-expand pools, item plan parameters, items, routes, route
 * nodes, process techs, route calculation, calendar and order codes. Expand then walks each
 * order's BOM depth-first, creating child orders, linking each to its parent through a
 * ProductOrderRelation and collecting all of them. SaveExpandProductOrder later writes those
 * orders and relations in one transaction.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Items;
using CYVIVO.APS.Kitting.ForbidExpands;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.Core.Items;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Item = CYVIVO.Items.Item;

namespace CYVIVO.APS.ProductionOrders
{
    /// <summary>
    /// 生产订单展开处理
    /// </summary>
    public class ProductOrderExpandHandle
    {
        /// <summary>
        /// 显示字段
        /// </summary>
        private const string DISPLAY = "_Display";
        /// <summary>
        /// 要展开的订单集合
        /// </summary>
        protected List<ProductOrder> OrderList;
        /// <summary>
        /// 展开的订单集合
        /// </summary>
        protected EntityList<ProductOrder> ExpandOrderList;
        /// <summary>
        /// 物料集合
        /// </summary>
        protected Dictionary<double, Item> ItemDic { get; set; }
        /// <summary>
        /// 物料排程计划参数集合
        /// </summary>
        protected Dictionary<double, ItemPlanEx> ItemPlanExDic;
        /// <summary>
        /// 制程路线集合
        /// </summary>
        protected Dictionary<double, ProcessTechRoute> ProcessTechRouteDic { get; set; }
        /// <summary>
        /// 制程集合
        /// </summary>
        protected List<ProcessTech> ProcessTechList { get; set; }
        /// <summary>
        /// 制程路线节点集合
        /// </summary>
        protected Dictionary<double, List<ProcessTechRouteNode>> ProcessTechRouteNodeDic { get; set; }
        /// <summary>
        /// 制程路线计算
        /// </summary>
        ProcessRouteCaculation RouteCal { get; set; }
        /// <summary>
        /// 生产日历
        /// </summary>
        private CalendarPool CalPool { get; set; }
        /// <summary>
        /// 产品Bom缓存池
        /// </summary>
        private ProductBomPool bomPool { get; set; }
        /// <summary>
        /// 禁止展开池
        /// </summary>
        private MrpForbidExpandPool fepool { get; set; }
        /// <summary>
        /// 物料属性组值池
        /// </summary>
        private ItemPropertyValuePool pvpool { get; set; }
        /// <summary>
        /// 当前生产的新编码集合
        /// </summary>
        protected List<string> NewCodeList;
        /// <summary>
        /// 虚拟计数
        /// </summary>
        private int VirtualNum { get; set; } = 1;
        /// <summary>
        /// 是否需要虚拟单号
        /// </summary>
        public bool IsVirtualCode { get; set; }
        /// <summary>
        /// When isVirtualCode is true, GenOrderCode produces numbered placeholder codes and Load
        /// requests no real order numbers.
        /// </summary>
        public ProductOrderExpandHandle(bool isVirtualCode= false)
        {
            IsVirtualCode= isVirtualCode;
        }
        /// <summary>
        /// 生产订单展开
        /// </summary>
        /// <param name="poIds">生产订单Ids</param>
        /// <returns>展开后的生产订单集合</returns>
        public EntityList<ProductOrder> ExpandProductOrder(List<double> poIds)
        {
            // The result list is reset on each call, but VirtualNum is not, so placeholder
            // numbering continues across calls on the same instance.
            ExpandOrderList = new EntityList<ProductOrder>();

            //加载数据
            this.Validate(poIds);
            // Load reads OrderList, which Validate fills, so Validate must run first.
            this.Load(poIds);

            this.Expand();

            // The list holds each top order followed by all its descendants in depth-first order,
            // then the next top order and its tree.
            return ExpandOrderList;
        }

        /// <summary>
        /// 保存展开后的生产订单集合
        /// </summary>
        /// <param name="poOrders">展开后的生产订单</param>
        public void SaveExpandProductOrder(EntityList<ProductOrder> poOrders)
        {
            // Validate reads back from the store whichever of these ids it finds there, and
            // overwrites OrderList. An order that already has saved relations, or is scheduled,
            // blocks the save, so the same expansion cannot be saved twice.
            this.Validate(poOrders.Select(p => p.Id).ToList());
            EntityList<ProductOrderRelation> poRelations = new EntityList<ProductOrderRelation>();
            // Relations are collected before the lists are cleared below; they are saved as a
            // separate list rather than through their parent orders.
            poRelations.AddRange(poOrders.SelectMany(p => p.ProductOrderRelationList).ToList());
            poOrders.ForEach(p =>
            {
                // The top-order link and in-memory relation list set during expansion are dropped,
                // so saved orders do not carry them; the relations survive only through
                // poRelations.
                p.TopOrderId = null;
                p.TopOrder = null;
                p.ProductOrderRelationList.Clear();
            });

            //保存数据
            using (SingleTransactionScope ts = DbAccesserFactory.TransactionScope(ApsCoreEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                // Complete is reached only if both saves return without throwing, so orders and
                // relations are committed together.
                RepositoryFactory.Save(poOrders);
                RepositoryFactory.Save(poRelations);

                ts.Complete();
            }
        }
        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="poIds"></param>
        protected virtual void Validate(List<double> poIds)
        {
            EagerLoadOptions options = new EagerLoadOptions();
            // The relation list is eager-loaded so the check below can count each order's existing
            // relations.
            options.LoadWith(ProductOrder.ProductOrderRelationListProperty).LoadWithViewProperty();
            ProductOrderController productOrderCtl = AppRuntime.Service.Resolve<ProductOrderController>();
            OrderList = productOrderCtl.GetProductOrderList(poIds, options).ToList();

            // An order with any relation is treated as already expanded; all such codes are
            // reported together, joined by 、.
            List<string> hasRelations = OrderList.Where(p => p.ProductOrderRelationList.Count > 0).Select(p => p.Code).ToList();
            if (hasRelations.Count > 0)
            {
                string msg = "生产订单[{0}]已经存在订单关系，不允许展开!".L10nFormat(string.Join("、", hasRelations));
                throw new ValidationException(msg);
            }
            string schedulingCode = productOrderCtl.GetSchedulingOrderCode(poIds);
            // Any non-empty code from GetSchedulingOrderCode is taken to mean a scheduled order,
            // and the whole request is rejected.
            if (!string.IsNullOrEmpty(schedulingCode))
            {
                string msg = "生产订单[{0}]已经排程，不允许展开".L10nFormat(schedulingCode);
                throw new ValidationException(msg);
            }
        }

        /// <summary>
        /// 数据加载
        /// </summary>
        /// <param name="poIds"></param>
        protected virtual void Load(List<double> poIds)
        {
            ProductOrderController productOrderCtl = AppRuntime.Service.Resolve<ProductOrderController>();

            // Every top order needs a route, because CreateProductOrder and
            // CreateProductOrderRelation read the parent's ProcessTechRouteId.Value.
            List<string> noTechOrders = OrderList.Where(p => !p.ProcessTechRouteId.HasValue).Select(p => p.Code).ToList();
            if (noTechOrders.Count > 0)
            {
                string msg = "生产订单[{0}]还没有维护制程路线，不允许展开!".L10nFormat(string.Join("、", noTechOrders));
                throw new ValidationException(msg);
            }
            bomPool = new ProductBomPool();
            List<double> itemIds = OrderList.Select(p => p.ItemId).Distinct().ToList();
            List<ItemSourceType> itemSources = new List<ItemSourceType>
            {
                ItemSourceType.自制件,
                ItemSourceType.委外件
            };
            // BOM data is loaded only for the ordered items and the two source types 自制件 and 委外件.
            // Detail lists keyed by BOM id are prepared only for orders that name an explicit
            // ProductBomId.
            bomPool.LoadData(itemIds, itemSources);
            bomPool.Validate();
            bomPool.InitDicBomIdDetailList(OrderList.Where(p => p.ProductBomId.HasValue).Select(p => p.ProductBomId.Value).Distinct().ToList());

            // An empty relation map means no ordered item has a BOM, so there is nothing to
            // expand.
            if (bomPool.DicProductBomRel.Count == 0)
            {
                throw new ValidationException("物料没有对应的自制件（产品BOM数据），请维护产品BOM的数据".L10N());
            }
            List<ProductBomRelationViewModel> bomRelations = new List<ProductBomRelationViewModel>();
            // Each map value is a list of tuples whose Item2 holds BOM relations; these are
            // flattened into one list, which is also used to size the order-number request.
            bomPool.DicProductBomRel.ForEach(p =>
                p.Value.ForEach(l =>
                {
                    bomRelations.AddRange(l.Item2);
                }));
            //组件属性值池
            pvpool = new ItemPropertyValuePool();
            // The property-value pool is keyed by the items that have BOMs, and the forbid-expand
            // pool is built from it. Both are read by isOrderForbiddenExpanding and by Expand.
            pvpool.Load(bomPool.DicProductBomRel.Select(p => p.Key).ToList());

            //禁止展开池
            fepool = new MrpForbidExpandPool();
            fepool.Load(pvpool);

            List<double> childItemIds = bomRelations.Where(p => p.ChildItemId.HasValue).Select(p => p.ChildItemId.Value).Distinct().ToList();
            List<ProductBomRelationViewModel> assignedBomRels = new List<ProductBomRelationViewModel>();
            // Components of explicit BOMs are kept only for the two source types. Their child
            // items join the ids from the item-based BOMs, and the list is then deduplicated.
            bomPool.DicBomIdDetailList.Values.ForEach(tuple =>
            {
                List<ProductBomRelationViewModel> tmpRels = tuple.Item2.Where(p => p.ChildItemSourceType.HasValue && new List<ItemSourceType> { ItemSourceType.自制件, ItemSourceType.委外件 }.Contains(p.ChildItemSourceType.Value)).ToList();
                assignedBomRels.AddRange(tmpRels);
                childItemIds.AddRange(tmpRels.Where(p => p.ChildItemId.HasValue).Select(p => p.ChildItemId.Value).Distinct().ToList());
            });
            childItemIds = childItemIds.Distinct().ToList();

            //物料排程计划参数
            var itemPlanElist = AppRuntime.Service.Resolve<ItemPlanExController>().GetDefaultItemPlanEx(childItemIds);
            var itemPlanEs = itemPlanElist.ToList();
            // Every child item must have a default plan parameter. A count mismatch means at least
            // one is missing, and the codes of the children without one are reported.
            if (childItemIds.Count != itemPlanEs.Count)
            {
                List<double> tmpItemIds = itemPlanEs.Select(p => p.ItemId).ToList();
                List<string> zcItems = bomRelations.Where(p => p.ChildItemId.HasValue && !tmpItemIds.Contains(p.ChildItemId.Value)).Select(p => p.ChildItemCode).ToList();
                zcItems.AddRange(assignedBomRels.Where(p => p.ChildItemId.HasValue && !tmpItemIds.Contains(p.ChildItemId.Value)).Select(p => p.ChildItemCode).Distinct().ToList());
                string msg = "物料[{0}]还没有维护制程路线，不允许展开!".L10nFormat(string.Join("、", zcItems));
                throw new ValidationException(msg);
            }
            // ToDictionary throws on a duplicate ItemId, so one plan record per item is expected.
            ItemPlanExDic = itemPlanEs.ToDictionary(p => p.ItemId);

            //物料
            this.ItemDic = AppRuntime.Service.Resolve<ItemController>().GetItemList(childItemIds).ToDictionary(p => p.Id);
            //制程路线
            EagerLoadOptions options = new EagerLoadOptions();
            options.LoadWith(ProcessTechRoute.ProcessTechRouteNodeListProperty);
            // Routes are needed both for the children's plan parameters and for the top orders'
            // own routes.
            List<double> proIds = itemPlanEs.Select(p => p.ProcessTechRouteId).Distinct().ToList();
            proIds.AddRange(OrderList.Select(p => p.ProcessTechRouteId.Value));
            TechRouteController routeCtl = AppRuntime.Service.Resolve<TechRouteController>();
            this.ProcessTechRouteDic = routeCtl.GetTechRouteList(proIds, options).ToDictionary(p => p.Id);
            //生产单号
            if (!IsVirtualCode) NewCodeList = productOrderCtl.GetProductOrderNos(bomRelations.Count);

            //制程路线节点
            var tns = routeCtl.GetRouteNodeList(proIds).ToList();
            // Nodes are grouped by route id so each route's node list can be looked up directly.
            this.ProcessTechRouteNodeDic = tns.GroupBy(p => p.ProcessTechRouteId).ToDictionary(p => p.Key, p => p.ToList());

            //制程
            List<double> processTechIds = tns.Select(p => p.ProcessTechId.Value).Distinct().ToList();
            // Process tech ids come from every node's ProcessTechId.Value, so each loaded node
            // must carry one.
            this.ProcessTechList = AppRuntime.Service.Resolve<ProcessTechBaseController>().GetProcessTechList(processTechIds).ToList();

            //制程路线计算
            this.RouteCal = new ProcessRouteCaculation(tns, ProcessTechList);
            //日历
            DateTime start = OrderList.Min(p =>
            {
                // The calendar runs from the earliest requested or promised date minus two months
                // to the latest plus two months. Child dates are shifted backward from parent
                // dates within this range.
                return p.RequireDelivery > p.PromiseDelivery ? p.PromiseDelivery : p.RequireDelivery;
            }).AddMonths(-2);
            DateTime end = OrderList.Max(p =>
            {
                return p.RequireDelivery > p.PromiseDelivery ? p.RequireDelivery : p.PromiseDelivery;
            }).AddMonths(2);
            this.CalPool = new CalendarPool(start, end);
            // The calendar must be loaded before CreateProductOrder calls CalculateOffsetDateTime.
            this.CalPool.Load();
        }

        /// <summary>
        /// 确定订单是否禁止展开
        /// </summary>
        /// <param name="order"></param>
        /// <param name="isEmpty"></param>
        /// <returns></returns>
        protected virtual bool isOrderForbiddenExpanding(ProductOrder order, bool isEmpty)
        {
            //物料属性组
            var lstPropGroup = pvpool.SetPropertyGroup(order.ItemExtProp.ItemExtPropToList(order.ItemId));
            // With isEmpty true, the rule lookup ignores the order's extended properties. Callers
            // check first with them and then without them, so a rule on the plain item also stops
            // expansion.
            if (isEmpty)
                lstPropGroup = new List<ItemPropertyInfo>();
            //是否禁止展开
            if (order.Item.Type == ItemType.商品)
                return fepool.GetForbidExpandInfo(order.FactoryId, order.CustomerId, order.ItemId, 0, lstPropGroup) != null;

            // A non-null rule means expansion is forbidden. For an item of type 商品 the lookup
            // passes the item id and 0. For a child whose top order is a 商品 it passes the top item
            // and the child item. Otherwise it passes null and the order's own item.
            if (order.TopOrderId == null)
                return fepool.GetForbidExpandInfo(order.FactoryId, order.CustomerId, null, order.ItemId, lstPropGroup) != null;
            else
            if (order.TopOrder.Item.Type == ItemType.商品)
                return fepool.GetForbidExpandInfo(order.FactoryId, order.CustomerId, order.TopOrder.ItemId, order.ItemId, lstPropGroup) != null;

            return fepool.GetForbidExpandInfo(order.FactoryId, order.CustomerId, null, order.ItemId, lstPropGroup) != null;
        }

        /// <summary>
        /// 生产订单展开
        /// </summary>
        protected virtual void Expand()
        {
            foreach (ProductOrder poOrder in OrderList)
            {
                //添加到展开池中, 顶层Order的TopOrder是自己
                poOrder.TopOrderId = poOrder.Id;
                // The root points to itself, so children copy TopOrderId and TopOrder from their
                // parent and every descendant references the same root.
                poOrder.TopOrder = poOrder;
                poOrder.ExtValues[ProductOrder.TopOrderIdProperty.Name + DISPLAY] = poOrder.Code;
                // The order is added before the forbid checks, so forbidden orders still appear in
                // the result; they just get no children.
                ExpandOrderList.Add(poOrder);

                if (isOrderForbiddenExpanding(poOrder, false))
                    continue;

                // The second check, without properties, runs only when the order has extended
                // properties; otherwise it would repeat the first.
                if (poOrder.ItemExtProp != "" && isOrderForbiddenExpanding(poOrder, true))
                {
                    continue;
                }
                Expand(poOrder);
            }
        }

        /// <summary>
        /// 生产订单展开
        /// </summary>
        /// <param name="prePoOrder">待展开的生产订单</param>
        protected virtual void Expand(ProductOrder prePoOrder)
        {
            //获取物料对应的产品的Bom信息
            List<ProductBomRelationViewModel> bomRels = null;
            // With no explicit BOM, the child BOM is looked up by item and property group. If none
            // is found and the order has a property name, it falls back to the BOM of the plain
            // item.
            if (!prePoOrder.ProductBomId.HasValue)
            {
                var lstPropGroup = pvpool.SetPropertyGroup(prePoOrder.ItemExtProp.ItemExtPropToList(prePoOrder.ItemId));

                bomRels = bomPool.GetChildBomList(prePoOrder.ItemId, lstPropGroup);
                if (bomRels.Count == 0 && prePoOrder.ItemExtPropName != "")
                {
                    bomRels = bomPool.GetChildBomList(prePoOrder.ItemId, new List<ItemPropertyInfo>());
                }
            }
            else
            {
                Tuple<double, List<ProductBomRelationViewModel>> tuple;
                // With an explicit BOM id missing from the prepared details, bomRels stays null
                // and the order gets no children. Found details are filtered to the two source
                // types.
                if (bomPool.DicBomIdDetailList.TryGetValue(prePoOrder.ProductBomId.Value, out tuple))
                {
                    bomRels = tuple.Item2.Where(p => p.ChildItemSourceType.HasValue && new List<ItemSourceType> { ItemSourceType.自制件, ItemSourceType.委外件 }.Contains(p.ChildItemSourceType.Value)).ToList();
                }
            }
            //无BOM组件
            if (bomRels == null)
                return;

            //创建子生产订单
            foreach (ProductBomRelationViewModel bomRel in bomRels)
            {
                // A component without a child item cannot become an order and is skipped.
                if (!bomRel.ChildItemId.HasValue)
                    continue;
                //下级生产订单
                ProductOrder poOrder = CreateProductOrder(prePoOrder, bomRel);
                //创建订单关系, 将下级生产订单添加到上级的订单关系中
                CreateProductOrderRelation(prePoOrder, poOrder);
                //扩展池
                ExpandOrderList.Add(poOrder);

                // Each child is added before its forbid checks, matching the top-level loop.
                if (isOrderForbiddenExpanding(poOrder, false))
                    continue;

                if (poOrder.ItemExtProp != "" && isOrderForbiddenExpanding(poOrder, true))
                {
                    continue;
                }

                // Recursion is depth-first. CreateProductOrder assigns no ProductBomId, so
                // children take the item-based BOM lookup.
                Expand(poOrder);
            }
        }

        /// <summary>
        /// 创建生产订单
        /// </summary>
        /// <param name="prePoOrder">父订单</param>
        /// <param name="bomRel">bom组件信息</param>
        /// <returns>生产订单</returns>
        protected virtual ProductOrder CreateProductOrder(ProductOrder prePoOrder, ProductBomRelationViewModel bomRel)
        {
            // Direct indexing relies on Load: every child id has a plan parameter (else Load
            // threw) and an item. The route comes from the plan parameter, and a missing entry
            // throws KeyNotFoundException.
            Item item = ItemDic[bomRel.ChildItemId.Value];
            ItemPlanEx itemPlanEx = ItemPlanExDic[bomRel.ChildItemId.Value];
            ProcessTechRoute techRoute = ProcessTechRouteDic[itemPlanEx.ProcessTechRouteId];
            //下级订单需求日期
            decimal? maxProcessTechRouteDelayTime = this.RouteCal.GetRouteMax(prePoOrder.ProcessTechRouteId.Value);
            //偏移时间
            double totalTime = 0;
            // The offset is the maximum delay of the parent's route, or zero when the calculation
            // returns null.
            if (maxProcessTechRouteDelayTime != null) totalTime = Convert.ToDouble(maxProcessTechRouteDelayTime.Value);
            ProductOrder poOrder = new ProductOrder();
            poOrder.GenerateId();

            //生产单号
            poOrder.Code = GenOrderCode();
            // Example: parent Qty 10 with UnitQty 2.5 gives 25. If either value is null, the
            // product is null and the quantity becomes 1.
            poOrder.Qty = (prePoOrder.Qty * bomRel.UnitQty) ?? Decimal.One;

            // The parent's required date is moved back through the calendar by the offset. A
            // result at or below DateTime.MinValue falls back to the current time, and the
            // promised date below is handled the same way.
            poOrder.RequireDelivery = CalPool.CalculateOffsetDateTime(-1, prePoOrder.RequireDelivery, -1 * totalTime, true);
            if (poOrder.RequireDelivery <= DateTime.MinValue)
                poOrder.RequireDelivery = DateTime.Now;
            poOrder.PromiseDelivery= CalPool.CalculateOffsetDateTime(-1, prePoOrder.PromiseDelivery, -1 * totalTime, true);
            if (poOrder.PromiseDelivery <= DateTime.MinValue)
                poOrder.PromiseDelivery = DateTime.Now;
            poOrder.Priority = prePoOrder.Priority;
            poOrder.SaleNo= prePoOrder.SaleNo;
            poOrder.RawMaterialDate = prePoOrder.RawMaterialDate;
            // Children start as plan orders created by this process, and copy priority, sale
            // number, material date, factory and customer from the parent.
            poOrder.OrderState = ProductOrderState.计划单;
            poOrder.FactoryId = prePoOrder.FactoryId;
            poOrder.CustomerId = prePoOrder.CustomerId;

            poOrder.DataSource = DataSource.SelfCreate;
            poOrder.ItemId = item.Id;
            poOrder.Item = item;
            poOrder.ItemExtProp = bomRel.ChildItemExtProp;
            poOrder.ItemExtPropName = bomRel.ChildItemExtPropName;
            poOrder.ExtValues[ProductOrder.ItemIdProperty.Name + DISPLAY] = item.Code;
            poOrder.ItemName = item.Name;
            poOrder.SetProperty(ProductOrder.ItemSourceTypeProperty, item.ItemSourceType);

            poOrder.SetProperty(ProductOrder.ItemSpecificationModelProperty, item.SpecificationModel);
            poOrder.ProcessTechRouteId = techRoute.Id;
            poOrder.ProcessTechRoute = techRoute;
            poOrder.ProcessTechRouteName = techRoute.Name;
            poOrder.ChangeType = OrderChangeType.Original;

            // Inheriting the parent's top order keeps the root link across every level of the
            // tree.
            poOrder.TopOrderId = prePoOrder.TopOrderId;
            poOrder.TopOrder= prePoOrder.TopOrder;
            poOrder.ReviewStatus = ReviewStatus.待审核;
            //生产订单展开时，订单真实状态继承父订单的状态
            poOrder.RealStatus = prePoOrder.RealStatus;
            poOrder.ExtValues[ProductOrder.ItemIdProperty.Name + DISPLAY] = item.Code;
            poOrder.ExtValues[ProductOrder.ProcessTechRouteIdProperty.Name + DISPLAY] = techRoute.Name;
            // The top-order display shows the root order's code.
            poOrder.ExtValues[ProductOrder.TopOrderIdProperty.Name + DISPLAY] = poOrder.TopOrder.Code;


            return poOrder;
        }

        /// <summary>
        /// 创建订单关系
        /// </summary>
        /// <param name="prePoOrder">上级生产订单</param>
        /// <param name="poOrder">展开产生的下级生产订单</param>
        /// <returns>生产订单关系</returns>
        protected virtual ProductOrderRelation CreateProductOrderRelation(ProductOrder prePoOrder, ProductOrder poOrder)
        {
            ProcessTechRoute route = ProcessTechRouteDic[prePoOrder.ProcessTechRouteId.Value];
            // The start node is the first node that no other node names as its next. For A→B→C the
            // next ids are {B, C}, so A is chosen. If every node is some node's next, or the list
            // is empty, none is found.
            List<double> nextNodeIds = route.ProcessTechRouteNodeList.Where(p => p.NextRouteNodeId.HasValue).Select(p => p.NextRouteNodeId.Value).ToList();
            ProcessTechRouteNode relRouteNode = route.ProcessTechRouteNodeList.FirstOrDefault(p => !nextNodeIds.Contains(p.Id));
            if (relRouteNode == null)
            {
                throw new ValidationException("创建生产订单关系出错，制程路线【{0}】出现节点循环！".L10nFormat(route.Name));
            }
            // The relation points from the parent order to the child order.
            ProductOrderRelation poOrderRelation = new ProductOrderRelation();
            poOrderRelation.ProductOrderId = prePoOrder.Id;
            poOrderRelation.RelationProductOrderId = poOrder.Id;

            poOrderRelation.SetProperty(ProductOrderRelation.ItemNameProperty, poOrder.ItemName);
            poOrderRelation.SetProperty(ProductOrderRelation.ProcessTechRouteNameProperty, poOrder.ProcessTechRouteName);

            //装配相关关系继承自自己的制程路线上的结束节点
            ProcessTechRouteNode node = poOrder.ProcessTechRoute.ProcessTechRouteNodeList.FirstOrDefault(p => !p.NextRouteNodeId.HasValue);
            // The child's end node is the first node with no next node. If no such node exists,
            // the relation cannot be built and an error is raised.
            if (node == null)
            {
                throw new ValidationException("创建生产订单关系出错，制程路线【{0}】出现节点循环！".L10nFormat(poOrder.ProcessTechRoute.Name));
            }

            // The assembly relation and transfer batch come from the child route's end node; a
            // missing ProductRelation becomes the default value.
            poOrderRelation.ProductRelation = node.ProductRelation.GetValueOrDefault();

            poOrderRelation.TransferBatch = node.TransferBatch;  

            // The child joins the parent at the parent route's start node.
            poOrderRelation.RelRouteNodeId = relRouteNode.Id;
            poOrderRelation.ExtValues[ProductOrderRelation.RelRouteNodeIdProperty.Name + DISPLAY] = relRouteNode.Code;
            poOrderRelation.ExtValues[ProductOrderRelation.RelationProductOrderIdProperty.Name + DISPLAY] = poOrder.Code;
            //设置当前订单的订单关系
            prePoOrder.ProductOrderRelationList.Add(poOrderRelation);

            // Expand ignores this return value. The relation is reached through the parent's list,
            // which SaveExpandProductOrder collects.
            return poOrderRelation;
        }

        /// <summary>
        /// 重新计算交货日期
        /// </summary>
        protected virtual void CalculateDeliveryDate() {
        }

        /// <summary>
        /// 生成单据编码
        /// </summary>
        /// <returns>单据编码</returns>
        public string GenOrderCode()
        {
            string strCode = string.Empty;
            if (IsVirtualCode)
            {
                // Post-increment yields 虚拟订单(1), 虚拟订单(2) and so on, counted per instance.
                strCode = "虚拟订单(" + VirtualNum++ + ")";
            }
            else
            {
                // Codes are taken from the front of the prefetched list, which Load sized to the
                // count of flattened BOM relations.
                if (NewCodeList.Count > 0)
                {
                    strCode = NewCodeList[0];
                    NewCodeList.RemoveAt(0);
                }
                else
                {
                    // When the list runs out, five more numbers are fetched and the call repeats.
                    // For example, with three codes prefetched, the fourth child triggers a new
                    // batch and takes its first code.
                    NewCodeList = AppRuntime.Service.Resolve<ProductOrderController>().GetProductOrderNos(5);
                    strCode = GenOrderCode();
                }

            }
            return strCode;
        }

    }
}
