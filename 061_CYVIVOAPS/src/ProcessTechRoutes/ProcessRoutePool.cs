/*
 * Caches, for one set of items, which process route each item uses and the nodes of each route,
 * and answers later per-item lookups from those caches. Load must run first, since it is the only
 * place the two dictionaries are assigned; GetRouteOffsetDate also needs Load to have run with
 * mustCalculate true, because only then is RouteCal built. Lookups use two steps, item ID to route
 * ID and then route ID to nodes, and an item missing at either step yields 0 or an empty list. The
 * temporary node ID counter lives on the instance, so temporary IDs keep rising across calls on
 * the same pool.
 */
using CYVIVO.APS.Items;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.Services;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.ProcessTechRoutes
{
    /// <summary>
    /// 制程路线池
    /// </summary>
    [Service(FallbackType = typeof(ProcessRoutePool), ServiceLifeStyle = ServiceLifeStyle.Scope)]
    public class ProcessRoutePool
    {
        /// <summary>
        /// Item ID to route ID, filled by Load.
        /// </summary>
        protected Dictionary<double, double> DicItemRoute { get; set; }
        /// <summary>
        /// Route ID to that route's nodes; a route with no nodes has no entry here.
        /// </summary>
        protected Dictionary<double, List<ProcessTechRouteNode>> DicRouteNode { get; set; }

        /// <summary>
        /// Built by Load only when mustCalculate is true, and left unset otherwise.
        /// </summary>
        protected ProcessRouteCaculation RouteCal { get; set; }

        protected ItemPlanExController ItemPlanExCtrl { get; set; }
        protected TechRouteController TechRouteCtrl { get; set; }
        protected ProcessTechBaseController ProcessTechBaseCtrl { get; set; }

        /// <summary>
        /// Starts at 0, so the first generated temporary ID is 1.
        /// </summary>
        protected double TemporaryNodeId { get; set; }

        public ProcessRoutePool()
        {
            // Controllers are resolved once, when the pool is created, and reused by every Load.
            this.ItemPlanExCtrl = AppRuntime.Service.Resolve<ItemPlanExController>();
            this.TechRouteCtrl = AppRuntime.Service.Resolve<TechRouteController>();
            this.ProcessTechBaseCtrl = AppRuntime.Service.Resolve<ProcessTechBaseController>();
        }

        /// <summary>
        /// 加载制程路线
        /// </summary>
        /// <param name="itemIds">料品ID列表</param>
        /// <param name="mustCalculate">是否创建计算节点</param>
        public virtual void Load(List<double> itemIds, bool mustCalculate = true)
        {
            List<ItemPlanEx> plans = ItemPlanExCtrl.GetDefaultItemPlanEx(itemIds).ToList();

            List<double> routeIds = plans.Select(p => p.ProcessTechRouteId).Distinct().ToList();
            // If an item has more than one default plan, the route of the first plan in the group
            // is kept.
            DicItemRoute = plans.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, p => p.First().ProcessTechRouteId);

            List<ProcessTechRouteNode> nodes = TechRouteCtrl.GetRouteNodeList(routeIds).ToList();
            // Nodes from every loaded route are split by their route ID, so each route's list can
            // be found directly.
            DicRouteNode = nodes.GroupBy(p => p.ProcessTechRouteId).ToDictionary(p => p.Key, p => p.ToList());

            if (mustCalculate)
            {
                //加载所有制程
                List<ProcessTech> processTechs = this.ProcessTechBaseCtrl.GetProcessTechList().ToList();
                // The calculator receives the nodes of all loaded routes together with the full
                // process list.
                RouteCal = new ProcessRouteCaculation(nodes, processTechs);
            }
        }

        /// <summary>
        /// 根据传入的料品ID返回对应的计划日期偏移量
        /// </summary>
        /// <param name="itemId">料品ID</param>
        public virtual decimal GetRouteOffsetDate(double itemId)
        {
            // Both lookups must succeed; an item whose route has no nodes also falls through to 0.
            if (DicItemRoute.TryGetValue(itemId, out double routeId) && DicRouteNode.TryGetValue(routeId, out List<ProcessTechRouteNode> nodes))
            {
                decimal? offset = RouteCal.GetRouteMax(routeId);
                // The offset is one more than the route maximum, e.g. a maximum of 3 gives 4; a
                // null maximum gives 0.
                return offset.HasValue ? offset.Value + 1 : 0;
            }
            return 0;
        }

        /// <summary>
        /// 根据料品Id 获取制程路线节点
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="generateTempId">TempId解决UpdateSpec传输Id 为0的问题</param>
        public virtual List<ProcessTechRouteNode> GetRouteNodeByItemId(double itemId, bool generateTempId = false)
        {
            if (DicItemRoute.TryGetValue(itemId, out double routeId) && DicRouteNode.TryGetValue(routeId, out List<ProcessTechRouteNode> nodes))
            {
                // The temporary IDs are written onto the cached node objects themselves, so later
                // callers for the same route see them.
                if (generateTempId)
                {
                    //key-oldId.value-newId
                    Dictionary<double, double> dicTemId = nodes.ToDictionary(p => p.Id, p => p.Id);
                    //更新ID
                    List<double> oldIds = dicTemId.Keys.ToList();
                    // The keys are copied first because the dictionary's values are changed inside
                    // the loop.
                    foreach (var oldId in oldIds)
                    {
                        dicTemId[oldId] = GenerateNewNodeId();
                    }
                    foreach (ProcessTechRouteNode node in nodes)
                    {
                        if (dicTemId.ContainsKey(node.Id))
                            node.TempId = dicTemId[node.Id];
                        // Links are remapped only when the next node belongs to the same list,
                        // e.g. nodes 10→11 given temporary IDs 1 and 2 leave node 10 with
                        // NextTempId 2.
                        if (node.NextRouteNodeId != null && dicTemId.ContainsKey(node.NextRouteNodeId.Value))
                            node.NextTempId = dicTemId[node.NextRouteNodeId.Value];
                    }
                }
                // This is the cached list itself, not a copy.
                return nodes;
            }
            return new List<ProcessTechRouteNode>();
        }

        /// <summary>
        /// 根据料品Id 获取制程路线Id
        /// </summary>
        /// <param name="itemId"></param>
        public virtual double GetRouteIdByItemId(double itemId)
        {
            // 0 signals an item with no loaded route.
            if (DicItemRoute.TryGetValue(itemId, out double routeId))
                return routeId;
            else
                return 0;
        }

        protected double GenerateNewNodeId()
        {
            return ++TemporaryNodeId;
        }
    }
}
