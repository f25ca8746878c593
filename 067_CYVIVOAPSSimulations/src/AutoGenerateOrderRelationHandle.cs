/*
 * Builds post-process links between production orders that share a bottleneck plan number.
 * GetBaseData must run first: it stores the item-to-route and item maps and loads route nodes
 * grouped by route id, and GenerateOrderRelation and its helpers read all three. For each work
 * order, GenerateOrderRelation gathers the orders of every plan number that lists it.
 * GeneratePreOrder then turns three prefix chains into item ids and links each order in a chain to
 * the nearest earlier order found, tagged with the first node of the later order's route.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain;
using CYVIVO.Items;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations
{
    public class AutoGenerateOrderRelationHandle
    {
        /// <summary>
        /// Each list is an ordered chain of code prefixes that GeneratePreOrder prepends to the
        /// work order's item code, so list order decides which order follows which.
        /// </summary>
        private List<string> ItemPreList1 { get; set; } = new List<string>
        {
            "P1F", "P1H", ""
        };

        private List<string> ItemPreList2 { get; set; } = new List<string>
        {
            "P1E", "P1G", ""
        };

        private List<string> ItemNextList { get; set; } = new List<string>
        {
            "", "P1M", "P1D", "A00"
        };

        private Dictionary<double, double> ItemRouteDic { get; set; }
        private Dictionary<double, List<ProcessTechRouteNode>> RouteNodeDic { get; set; }
        private Dictionary<double, Item> ItemDic { get; set; }
        public void GetBaseData(Dictionary<double, double> itemRouteDic, Dictionary<double, Item> itemDic)
        {
            ItemRouteDic = itemRouteDic;
            // Route ids are de-duplicated so the nodes are fetched in one call, with no repeated
            // routes.
            var tempIds = ItemRouteDic.Select(p => p.Value).Distinct().ToList();
            var NodesList = AppRuntime.Service.Resolve<TechRouteController>().GetRouteNodeList(tempIds, null);
            RouteNodeDic = NodesList.GroupBy(p => p.ProcessTechRouteId).ToDictionary(p => p.Key, p => p.ToList());
            ItemDic = itemDic;
        }

        public EntityList<ProductOrderRelation> GenerateOrderRelation(List<ProductOrder> orderList, Dictionary<string, List<double>> TaskOrderDic)
        {
            var retList = new EntityList<ProductOrderRelation>();
            var bottleneckOrderList = orderList.Where(p => p.OrderType == ProductOrderType.WorkOrder).ToList();
            foreach (var bottleneckOrder in bottleneckOrderList)
            {
                // One work order can appear under several plan numbers, and each is handled
                // separately and may emit its own relations.
                var bottleneckPlanNos = TaskOrderDic.Where(p => p.Value.Contains(bottleneckOrder.Id)).Select(p => p.Key).ToList();
                foreach (var bottleneckPlanNo in bottleneckPlanNos)
                {
                    var itemCode = ItemDic[bottleneckOrder.ItemId].Code;
                    var tempOrderList = orderList.Where(p => p.BottleneckPlanNo == bottleneckPlanNo).ToList();
                    // The work order itself is added so that its own item can match a chain entry.
                    tempOrderList.Add(bottleneckOrder);
                    var relList1 = GeneratePreOrder(itemCode, tempOrderList, ItemPreList1);
                    var relList2 = GeneratePreOrder(itemCode, tempOrderList, ItemPreList2);

                    retList.AddRange(relList1);
                    retList.AddRange(relList2);
                    var relNextList = GeneratePreOrder(itemCode, tempOrderList, ItemNextList);
                    retList.AddRange(relNextList);
                }
            }
            return retList;
        }

        private List<ProductOrderRelation> GeneratePreOrder(string currItemCode, List<ProductOrder> tempOrderList, List<string> itemPreList)
        {
            var retList = new List<ProductOrderRelation>();
            var prePostList = itemPreList.Select(p => p + currItemCode).ToList();
            var itemPreIdList = new List<double>();
            prePostList.ForEach(x => 
            {
                // Codes with no matching item are dropped, so the chain only covers existing items
                // and later entries move up.
                var temp = ItemDic.Values.FirstOrDefault(p => x == p.Code);
                if (temp != null)
                    itemPreIdList.Add(temp.Id);
            });
            var orderDic = tempOrderList.Where(p=> itemPreIdList.Contains(p.ItemId)).ToDictionary(p=> p.ItemId);
            // Example with ids [a,b,c]: at i=1 the order for b is compared with a's, and at i=2
            // the order for c with b's. If b has no order, CalPreOrder falls back to a, so i=1
            // gets a twice and is skipped, while i=2 links c to a.
            for (int i = 1; i < itemPreIdList.Count; i++)
            {
                var preOrder2 = CalPreOrder(orderDic, itemPreIdList, i + 1);
                if (preOrder2 == null)
                    continue;

                var preOrder = CalPreOrder(orderDic, itemPreIdList, i);
                if (preOrder == null)
                    continue;

                if (!preOrder2.Id.Equals(preOrder.Id))
                {
                    //获取当前工单生产工艺首节点
                    if (RouteNodeDic.TryGetValue(preOrder2.ProcessTechRouteId.Value, out List<ProcessTechRouteNode> nodes))
                    {
                        var firstNode = CalFirstNode(nodes);
                        var relation = new ProductOrderRelation();
                        // The later chain item's order owns the relation and the earlier one is
                        // the related order.
                        relation.ProductOrderId = preOrder2.Id;
                        relation.RelationProductOrderId = preOrder.Id;
                        relation.ProductRelation = ProductRelation.PostProcess;
                        relation.RelRouteNodeId = firstNode.Id;
                        retList.Add(relation);
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Looks up the order for a 1-based chain position, stepping back one position at a time
        /// until an order is found, and returns null once the position drops below 1.
        /// </summary>
        private ProductOrder CalPreOrder(Dictionary<double, ProductOrder> orderDic, List<double> itemPreIdList, int index)
        {
            if (index < 1)
                return null;

            ProductOrder order = null;

            if (!orderDic.TryGetValue(itemPreIdList[index - 1], out order))
            {
                return CalPreOrder(orderDic, itemPreIdList, index - 1);
            }
            return order;
        }

        private ProcessTechRouteNode CalFirstNode(List<ProcessTechRouteNode> nodes)
        {
            // The start node is the one that no other node names as its NextRouteNodeId, and the
            // result is null if every node is pointed to.
            return nodes.FirstOrDefault(p => !nodes.Any(q => q.NextRouteNodeId == p.Id));
        }
    }
}
