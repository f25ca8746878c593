/*
 * Rebuilds the upper/lower links between production orders and between their process tech orders.
 * The public UpdateOrdersRelation first calls LoadOrder, which fills the shared dictionaries with
 * the given orders, their related orders and tech orders, and any removed relations. The private
 * UpdateOrdersRelation then walks each given order: it detaches orders from removed relations,
 * resolves each order's top order through GetTopOrder, and chains end tech orders to the upper
 * order's first tech order through UpdateLastProcessTechOrder. Every helper reads the
 * dictionaries, so LoadOrder must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.APS.ProductionOrders
{
    public class UpdateOrdersRelationHandle
    {
        /// <summary>
        /// These states exclude an order from linking: such an order gets no top order and its end
        /// tech order is unlinked. GetTopOrder builds its stop set from this list minus 计划中.
        /// </summary>
        private readonly List<Common.Schedulings.ProductOrderState> unOrderStateList = new List<Common.Schedulings.ProductOrderState> { Common.Schedulings.ProductOrderState.业务完工, Common.Schedulings.ProductOrderState.订单关闭, Common.Schedulings.ProductOrderState.计划中 };
        protected ProductOrderRelationController orderRelationCtrl { get; set; }
        public UpdateOrdersRelationHandle()
        {
            orderRelationCtrl = AppRuntime.Service.Resolve<ProductOrderRelationController>();
        }

        /// <summary>
        /// 更新订单关联关系
        /// </summary>
        /// <param name="productOrderList"></param>
        /// <param name="processTechOrderList"></param>
        /// <param name="delOrderlRelList"></param>
        public void UpdateOrdersRelation(ref List<ProductOrder> productOrderList, ref List<ProcessTechOrders.ProcessTechOrder> processTechOrderList, List<ProductOrderRelation> delOrderlRelList = null)
        {
            LoadOrder(productOrderList, processTechOrderList, delOrderlRelList);
            UpdateOrdersRelation(productOrderList);
            // Both ref lists are replaced by every loaded entity whose PersistenceStatus is not
            // Unchanged. The caller therefore gets back related orders and tech orders changed
            // here, and given entries that stayed unchanged drop out.
            productOrderList = ProductOrderDic.Values.Where(p => p.PersistenceStatus != Domain.PersistenceStatus.Unchanged).ToList();
            processTechOrderList = ProcessTechOrderDic.Values.SelectMany(p => p.ToList()).Where(p => p.PersistenceStatus != Domain.PersistenceStatus.Unchanged).ToList();
        }
        #region 更新订单关联关系
        /// <summary>
        /// Removed relations grouped by ProductOrderId. After LoadOrder this is empty, not null,
        /// when no removed relations are passed.
        /// </summary>
        protected Dictionary<double, List<ProductOrderRelation>> DelOrderRelDic { get; set; }

        /// <summary>
        /// Lower relations of the orders named by removed relations; it is set only when removed
        /// relations exist.
        /// </summary>
        protected Dictionary<double, List<ProductOrderRealtionViewModel>> DelBottomOrderRelDic { get; set; }

        /// <summary>
        /// Every order loaded by LoadOrder, keyed by Id; these are the instances that get changed
        /// and later returned.
        /// </summary>
        protected Dictionary<double, ProductOrder> ProductOrderDic { get; set; }

        /// <summary>
        /// Tech orders grouped by ProductOrderId; UpdateLastProcessTechOrder finds an order's end
        /// node and first node here.
        /// </summary>
        protected Dictionary<double, List<ProcessTechOrders.ProcessTechOrder>> ProcessTechOrderDic { get; set; }

        /// <summary>
        /// 上级关联关系
        /// </summary>
        protected Dictionary<double, ProductOrderRealtionViewModel> TopOrderRelDic { get; set; }
        /// <summary>
        /// 下级关联关系
        /// </summary>
        protected Dictionary<double, List<ProductOrderRealtionViewModel>> BottomOrderRelDic { get; set; }
        /// <summary>
        /// Fills all the dictionaries in one pass. It fetches relations for the given order Ids,
        /// then loads the referenced orders that were not given, along with their tech orders. When
        /// removed relations exist, it also loads the lower relations of the detached orders and
        /// any orders those relations name.
        /// </summary>
        void LoadOrder(List<ProductOrder> productOrderList, List<ProcessTechOrders.ProcessTechOrder> processTechOrderList, List<ProductOrderRelation> delOrderlRelList)
        {
            if (delOrderlRelList != null)
                DelOrderRelDic = delOrderlRelList.GroupBy(p => p.ProductOrderId).ToDictionary(p => p.Key, p => p.ToList());
            else
                DelOrderRelDic = new Dictionary<double, List<ProductOrderRelation>>();
            List<double> orderIds = productOrderList.Select(p => p.Id).Distinct().ToList();
            List<ProductOrderRealtionViewModel> topOrderList = orderRelationCtrl.GetTopOrderList(orderIds);
            List<ProductOrderRealtionViewModel> bottomOrderList = orderRelationCtrl.GetBottomOrderList(orderIds);

            // Keyed by the lower order (NextOrderId), with the upper order in OrderId. Relations
            // whose NextOrderId is 0 or less are dropped, and if an order has several upper
            // relations only the first is kept.
            TopOrderRelDic = topOrderList.Where(p => p.NextOrderId > 0)
                .GroupBy(p => p.NextOrderId)
                .ToDictionary(p => p.Key, p => p.First());

            // Keyed by the upper order, with each relation naming a lower order in NextOrderId.
            BottomOrderRelDic = bottomOrderList
                .GroupBy(p => p.OrderId)
                .ToDictionary(p => p.Key, p => p.ToList());

            List<double> orderRelationOrderIds = new List<double>();
            orderRelationOrderIds.AddRange(topOrderList.Select(p=>p.OrderId).ToList());
            orderRelationOrderIds.AddRange(bottomOrderList.Select(p => p.OrderId).ToList());
            // Given Ids are excluded so no order is loaded twice. ProductOrderDic's ToDictionary
            // throws on a repeated Id, so productOrderList itself must not repeat an Id either.
            orderRelationOrderIds = orderRelationOrderIds.Where(p=>!orderIds.Contains(p)).Distinct().ToList();

            EntityList<ProductOrder> orders = AppRuntime.Service.Resolve<ProductOrderController>().GetProductOrders(orderRelationOrderIds);
            EntityList<ProcessTechOrders.ProcessTechOrder> techOrders
                = AppRuntime.Service.Resolve<ProcessTechOrders.ProcessTechOrderController>().GetSETechOrderList(orderRelationOrderIds);

            List<ProductOrder> allOrderList = new List<ProductOrder>();
            allOrderList.AddRange(productOrderList);
            allOrderList.AddRange(orders);

            List<ProcessTechOrders.ProcessTechOrder> allTechOrderList = new List<ProcessTechOrders.ProcessTechOrder>();
            allTechOrderList.AddRange(processTechOrderList);
            allTechOrderList.AddRange(techOrders);

            if (DelOrderRelDic.Count > 0)
            {
                List<double> delOrderIds = DelOrderRelDic.Values.SelectMany(p => p.Select(q => q.RelationProductOrderId).ToList()).Distinct().ToList();
                List<ProductOrderRealtionViewModel> delBottomOrderList = orderRelationCtrl.GetBottomOrderList(delOrderIds);
                DelBottomOrderRelDic = delBottomOrderList
                    .GroupBy(p => p.OrderId)
                    .ToDictionary(p => p.Key, p => p.ToList());
                // Existing keys win: lower relations already loaded for an order are not replaced
                // by those from the removed-relation lookup.
                DelBottomOrderRelDic.ForEach(p =>
                {
                    if (!BottomOrderRelDic.ContainsKey(p.Key))
                        BottomOrderRelDic.Add(p.Key, p.Value);
                });

                // Only orders not yet loaded are fetched, which keeps the Ids in ProductOrderDic
                // unique.
                List<double> otherIds = delBottomOrderList.Select(p=>p.OrderId).Where(p=>!allOrderList.Any(q=>q.Id == p)).ToList();
                EntityList<ProductOrder> othersOrders = AppRuntime.Service.Resolve<ProductOrderController>().GetProductOrders(otherIds);
                allOrderList.AddRange(othersOrders);
                EntityList<ProcessTechOrders.ProcessTechOrder> othersTechOrders
                    = AppRuntime.Service.Resolve<ProcessTechOrders.ProcessTechOrderController>().GetSETechOrderList(otherIds);
                allTechOrderList.AddRange(othersTechOrders);
            }
            ProductOrderDic = allOrderList.ToDictionary(p => p.Id);
            ProcessTechOrderDic = allTechOrderList
                .GroupBy(p => p.ProductOrderId)
                .ToDictionary(p => p.Key, p => p.ToList());
        }
        /// <summary>
        /// Removed relations are handled first for each given order, so orders detached from it are
        /// reset before links are rebuilt. The order is then either unlinked (excluded state) or
        /// pointed at its top order, and finally its lower orders are refreshed.
        /// </summary>
        void UpdateOrdersRelation(List<ProductOrder> productOrderList)
        {
            foreach (ProductOrder productOrder in productOrderList)
            {
                DelOldProductOrderRelation(productOrder);
                if (unOrderStateList.Contains(productOrder.OrderState))
                {
                    productOrder.TopOrderId = null;
                    productOrder.TopOrder = null;
                    // With the order passed as both arguments and no relation,
                    // UpdateLastProcessTechOrder clears the next link of the order's end tech
                    // order.
                    UpdateLastProcessTechOrder(productOrder,productOrder,null);
                }
                else
                {
                    ProductOrder topOrder = GetTopOrder(productOrder.Id);
                    // When GetTopOrder returns the order itself, TopOrderId and the tech links are
                    // left as they are.
                    if (topOrder != null && topOrder != productOrder)
                    {
                        productOrder.TopOrderId = topOrder.Id;
                        productOrder.TopOrder = topOrder;
                        ProductOrder topProductOrder = topOrder;
                        // The top order may sit several levels up, but the tech link goes to the
                        // direct upper order. Example: C under B under A gives top order A, while
                        // TopOrderRelDic[C].OrderId is B, so C's end tech order is linked to B's
                        // first tech order.
                        if(TopOrderRelDic[productOrder.Id].OrderId!= topProductOrder.Id)
                        {
                            topProductOrder = ProductOrderDic[TopOrderRelDic[productOrder.Id].OrderId];
                        }
                        UpdateLastProcessTechOrder(topProductOrder, productOrder, TopOrderRelDic[productOrder.Id]);
                    }
                }

                // This runs for excluded orders too, so their lower orders still get their top
                // orders recomputed.
                UpdateBottomProductOrder(productOrder);
            }
        }
        /// <summary>
        /// Walks an order's lower relations recursively and resets the top order of each loaded
        /// lower order. Only the first level links tech orders when isUpdateTechOrder is true;
        /// deeper levels pass false and only update TopOrder and TopOrderId. Lower orders missing
        /// from ProductOrderDic are skipped together with everything below them.
        /// </summary>
        void UpdateBottomProductOrder(ProductOrder productOrder,bool isUpdateTechOrder = true)
        {
            List<ProductOrderRealtionViewModel> bottomOrderRells = null;
            if (BottomOrderRelDic.TryGetValue(productOrder.Id, out bottomOrderRells))
            {
                foreach (ProductOrderRealtionViewModel relViewModel in bottomOrderRells)
                {
                    ProductOrder bottomOrder = null;
                    if (ProductOrderDic.TryGetValue(relViewModel.NextOrderId, out bottomOrder))
                    {
                        // A lower order in an excluded state keeps its TopOrder, but the recursion
                        // still continues below it.
                        if (!unOrderStateList.Contains(bottomOrder.OrderState))
                        {
                            // GetTopOrder does not return null here, because it falls back to the
                            // order itself.
                            ProductOrder topOrder = GetTopOrder(bottomOrder.Id);
                            bottomOrder.TopOrder = topOrder;
                            bottomOrder.TopOrderId = topOrder.Id;
                            if(isUpdateTechOrder)
                                UpdateLastProcessTechOrder(productOrder, bottomOrder, relViewModel);
                        }
                        UpdateBottomProductOrder(bottomOrder,false);
                    }
                }
            }
        }
        /// <summary>
        /// Sets or clears the next link of BottomOrder's end tech order, which is the first one
        /// with IsEndNode. It clears the link when Order is BottomOrder, Order is null, or
        /// BottomOrder is its own top order. Otherwise it links to Order's tech order whose
        /// ProcessTechId equals relViewModel.FirstProcessTechId and copies the relation's
        /// ProductRelation, TransferBatch and TransportTime. Each caller here that passes a null
        /// relation passes the same order twice, so it takes the clearing branch.
        /// </summary>
        void UpdateLastProcessTechOrder(ProductOrder Order , ProductOrder BottomOrder, ProductOrderRealtionViewModel relViewModel)
        {
            // An excluded lower order is left untouched unless it is being unlinked from itself.
            if (unOrderStateList.Contains(BottomOrder.OrderState) && Order != BottomOrder)
                return;
            List<ProcessTechOrders.ProcessTechOrder> bottomtechOrderList = null;
            if (!ProcessTechOrderDic.TryGetValue(BottomOrder.Id, out bottomtechOrderList))
                return;
            if (bottomtechOrderList.Count < 1)
                return;
            // If no end node exists, the clearing branch does nothing and the linking branch skips
            // the assignment.
            ProcessTechOrders.ProcessTechOrder bottomEndTechOrder = bottomtechOrderList.FirstOrDefault(p=>p.IsEndNode);
            if (Order == BottomOrder || Order ==null || BottomOrder.TopOrderId == BottomOrder.Id)
            {
                if (bottomEndTechOrder != null)
                {
                    bottomEndTechOrder.NextSchedulingOrderId = null;
                    bottomEndTechOrder.NextSchedulingOrder = null;
                    bottomEndTechOrder.NextProcessTechOrder = null;
                    bottomEndTechOrder.NextProcessTechOrderId = null;
                    bottomEndTechOrder.TransferBatch = 0;
                    bottomEndTechOrder.TransportTime = 0;
                    bottomEndTechOrder.ProductRelation = null;
                }
            }
            else
            {
                List<ProcessTechOrders.ProcessTechOrder> topTechOrderList = null;
                if (!ProcessTechOrderDic.TryGetValue(Order.Id, out topTechOrderList))
                    return;
                if (topTechOrderList.Count < 1)
                    return;
                ProcessTechOrders.ProcessTechOrder topFisrtTechOrder = topTechOrderList.FirstOrDefault(p => p.ProcessTechId == relViewModel.FirstProcessTechId);
                // Nothing changes when the upper order has no tech order for the relation's first
                // process tech.
                if (topFisrtTechOrder != null && bottomEndTechOrder != null)
                {
                    bottomEndTechOrder.NextProcessTechOrder = topFisrtTechOrder;
                    bottomEndTechOrder.NextProcessTechOrderId = topFisrtTechOrder.Id;
                    bottomEndTechOrder.NextSchedulingOrder = topFisrtTechOrder;
                    bottomEndTechOrder.NextSchedulingOrderId = topFisrtTechOrder.Id;
                    bottomEndTechOrder.ProductRelation = relViewModel.ProductRelation;
                    bottomEndTechOrder.TransferBatch = relViewModel.TransferBatch;
                    bottomEndTechOrder.TransportTime = relViewModel.TransportTime;
                }
            }
        }

        /// <summary>
        /// Climbs the upper relations recursively to the top order. The stop set is 业务完工 and 订单关闭,
        /// and upper orders in 计划中 are climbed through. An order in a stop state is its own top
        /// order, and an upper order that is missing or stopped makes the current order the top.
        /// Example: C under B under A, none stopped, returns A; if B were 订单关闭, GetTopOrder(C)
        /// returns C.
        /// </summary>
        ProductOrder GetTopOrder(double orderId)
        {
            List<Common.Schedulings.ProductOrderState> topOrderList = new List<Common.Schedulings.ProductOrderState>();
            topOrderList.AddRange(unOrderStateList);
            topOrderList.Remove(Common.Schedulings.ProductOrderState.计划中);
            // The indexer throws KeyNotFoundException for an Id that was not loaded. Every caller
            // here passes an Id taken from an order found in ProductOrderDic.
            ProductOrder productOrder = ProductOrderDic[orderId];
            if (topOrderList.Contains(productOrder.OrderState))
                return productOrder;

            ProductOrder topOrder = null;
            ProductOrderRealtionViewModel relViewModel = null;
            if(TopOrderRelDic.TryGetValue(orderId,out relViewModel))
            {
                if (ProductOrderDic.TryGetValue(relViewModel.OrderId, out topOrder) && !topOrderList.Contains(topOrder.OrderState))
                {
                    return GetTopOrder(topOrder.Id);
                }
                else
                    return productOrder;
            }
            // Without an entry in TopOrderRelDic, the upper order is found by a reverse search of
            // BottomOrderRelDic; FirstOrDefault yields 0 when no relation names this order.
            double topId = BottomOrderRelDic.Where(p => p.Value.Any(q => q.NextOrderId == orderId)).Select(p => p.Key).FirstOrDefault();
            if(ProductOrderDic.TryGetValue(topId, out topOrder) && !topOrderList.Contains(topOrder.OrderState))
            {
                return GetTopOrder(topId);
            }
            else
                return productOrder;
        }
        /// <summary>
        /// For each removed relation of this order, the lower order named by RelationProductOrderId
        /// is made its own top order and its end tech order is unlinked, unless that order is in an
        /// excluded state. The top orders below it are then recomputed without touching tech links.
        /// </summary>
        void DelOldProductOrderRelation(ProductOrder productOrder)
        {
            List<ProductOrderRelation> productOrderRelationLists =null;
            if (DelOrderRelDic != null && DelOrderRelDic.TryGetValue(productOrder.Id, out productOrderRelationLists))
            {
                foreach (ProductOrderRelation relation in productOrderRelationLists)
                {
                    ProductOrder bottomOrder = null;
                    if (ProductOrderDic.TryGetValue(relation.RelationProductOrderId, out bottomOrder))
                    {
                        if (!unOrderStateList.Contains(bottomOrder.OrderState))
                        {
                            bottomOrder.TopOrderId = bottomOrder.Id;
                            UpdateLastProcessTechOrder(bottomOrder, bottomOrder, null);
                        }
                        UpdateBottomProductOrder(bottomOrder, false);
                    }
                }
            }
        }
        #endregion
    }
}
