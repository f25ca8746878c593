    /*
     * Extends the base lead-day pool with a route-based estimate: after the base data, Load fills
     * the process tech lookup, the lead-day rule pool, the route pool and the item plan pool for
     * the given items. GetProductLeadDay computes days from the route's nodes and their rules, and
     * hands the call to the base calculation whenever the route has no nodes or any node lacks a
     * rule.
     */
    using CYVIVO.APS.Kitting.LoadingAssignRules;
    using CYVIVO.Resources.ProcessTechs;
    using System.Collections.Generic;
    using System.Linq;
    using CYVIVO.APS.ProcessTechRoutes;
    using CYVIVO.APS.Items;
    using CYVIVO.Items.ProductBoms;
    using CYVIVO.Items.ProductBoms.Models;

    namespace CYVIVO.APS.AdvancePlan.Simulations
    {
        public class ProductLeadDayExPool : ProductLeadDayPool
        {
            protected ProductLeadDayRulePool LeadDayRulePool { get; private set; }
            protected ProcessTechRoutesPool RoutesPool { get; private set; }
            protected Dictionary<double, ProcessTechInfo> DicProcessTech { get; set; }
            protected ProcessTechBaseController ProcessTechBaseCtrl { get; set; }
            protected ItemPlanExPool ItemPlanExPool { get; set; }
            public ProductLeadDayExPool()
                : base()
            {
                // The constructor leaves an empty dictionary so the property is non-null before
                // Load replaces it.
                DicProcessTech = new Dictionary<double, ProcessTechInfo>();
                ProcessTechBaseCtrl = AppRuntime.Service.Resolve<ProcessTechBaseController>();
            }

            public override void Load(List<CYVIVO.Items.ItemProductLeadDay> itemLeads)
            {
                base.Load(itemLeads);
                var technics = ProcessTechBaseCtrl.GetProcessTechInfos();
                DicProcessTech = technics.ToDictionary(x => x.ProcessTechId);
                LeadDayRulePool = new ProductLeadDayRulePool();
                LeadDayRulePool.Load();
                RoutesPool = new ProcessTechRoutesPool();
                RoutesPool.Load();
                ItemPlanExPool = new ItemPlanExPool();
                ItemPlanExPool.Load(itemLeads.Select(x => x.ItemId).ToList());
            }

            public override int GetProductLeadDay(double factoryId, double productModelId, double itemId, decimal qty, double routeId, List<CYVIVO.Items.ProductBoms.Models.ItemPropertyInfo> ItemPropertyInfoList)
            {
                // A negative route id means none was given, so the item's default route is
                // resolved from its property list.
                if (routeId < 0) routeId = ItemPlanExPool.GetDefaultRouteId(itemId, ItemPropertyInfoList);
                var nodeEx = RoutesPool.GetProcessTechRouteNode(routeId);
                if (nodeEx.Count == 0)
                {
                    return base.GetProductLeadDay(factoryId, productModelId, itemId, qty, routeId, ItemPropertyInfoList);
                }
                else
                {
                    var keepLoop = true;
                    var levelNoCycle = new Dictionary<int, decimal>();
                    foreach (var node in nodeEx)
                    {
                        decimal cycle = 0;

                        // One node without a matching rule abandons the route estimate entirely;
                        // no partial sum is returned.
                        var ruleEx = LeadDayRulePool.GetLoadingAssignRule(factoryId, node.ProcessTechId, productModelId, qty, itemId, ItemPropertyInfoList);
                        if (ruleEx == null)
                        {
                            keepLoop = false;
                            break;
                        }
                        cycle = ruleEx.Cycle;
                        // Only the largest cycle per level number is kept, so nodes that share a
                        // level count once.
                        if (!levelNoCycle.ContainsKey(node.LevelNo) || levelNoCycle[node.LevelNo] < cycle)
                            levelNoCycle[node.LevelNo] = cycle;
                    }
                    if (keepLoop)
                    {
                        // The per-level maxima are summed, divided by 24 and rounded up: levels
                        // with maxima 10 and 20 give 30, 30 / 24 truncates to 1, and the remainder
                        // 6 adds one, so 2 days.
                        var LeadDay = (int)(levelNoCycle.Values.Sum() / 24);
                        if (levelNoCycle.Values.Sum() % 24 > 0) LeadDay++;
                        return LeadDay;
                    }
                    else
                    {
                        return base.GetProductLeadDay(factoryId, productModelId, itemId, qty, routeId, ItemPropertyInfoList);
                    }
                }
            }
        }
    }
