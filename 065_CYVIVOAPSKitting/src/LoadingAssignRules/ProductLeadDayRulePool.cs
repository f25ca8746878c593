/*
 * Loads every extended loading-assign rule once and files it by process tech into one of four
 * indexes, chosen by whether the rule names a factory, a product model, both or neither.
 * GetLoadingAssignRule first tries item-specific matching and then walks those indexes from most
 * to least specific. Within each index it returns the first rule whose inclusive quantity range
 * holds the requested quantity. Load must be called before any lookup, and each call rebuilds all
 * four indexes.
 */
using CYVIVO.APS.Kitting.LoadingAssignRules;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.Resources;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.LoadingAssignRules
{
    public class ProductLeadDayRulePool
    {
        protected LoadingAssignRuleService _loadingAssignRuleService { get; set; }

        /// <summary>
        /// Keys are process tech, then factory, then product model. This index holds rules that set
        /// both a factory greater than 0 and a product model.
        /// </summary>
        private Dictionary<double, Dictionary<double, Dictionary<double, List<LoadingAssignRuleEx>>>> DicCycle_P_F_M { get; set; }
            = new Dictionary<double, Dictionary<double, Dictionary<double, List<LoadingAssignRuleEx>>>>();

        /// <summary>
        /// Keys are process tech, then factory. This index holds rules with a factory greater than
        /// 0 and no product model.
        /// </summary>
        private Dictionary<double, Dictionary<double, List<LoadingAssignRuleEx>>> DicCycle_P_F { get; set; }
            = new Dictionary<double, Dictionary<double, List<LoadingAssignRuleEx>>>();

        /// <summary>
        /// Keys are process tech, then product model. This index holds rules whose factory is null
        /// or 0.
        /// </summary>
        private Dictionary<double, Dictionary<double, List<LoadingAssignRuleEx>>> DicCycle_P_M { get; set; }
            = new Dictionary<double, Dictionary<double, List<LoadingAssignRuleEx>>>();

        /// <summary>
        /// Keyed by process tech only. This index holds rules with no product model and a factory
        /// that is null or 0.
        /// </summary>
        private Dictionary<double, List<LoadingAssignRuleEx>> DicCycle_P { get; set; }
            = new Dictionary<double, List<LoadingAssignRuleEx>>();

        public ProductLeadDayRulePool()
        {
            _loadingAssignRuleService = AppRuntime.Service.Resolve<LoadingAssignRuleService>();
        }

        public void Load()
        {
            var LoadingAssignRuleEx = _loadingAssignRuleService.GetLoadingAssignRuleExList();
            foreach (var item in LoadingAssignRuleEx)
            {
                // Every loaded rule ends up with a non-null property list. Only rules naming both
                // an item and an ext-prop string get it parsed; all others get an empty list.
                if (item.ItemId.HasValue && !string.IsNullOrEmpty(item.ItemExtProp))
                {
                    item.ItemPropertyInfoList = item.ItemExtProp.ItemExtPropToList(item.ItemId.Value);
                }
                else
                {
                    item.ItemPropertyInfoList = new List<ItemPropertyInfo>();
                }
            }

            // All four filters require ProcessTechId greater than 0, so rules without it are never
            // indexed. A rule with a negative FactoryId fits none of the factory conditions and is
            // also left out.
            var LoadingAssignRuleEx_1 = LoadingAssignRuleEx.Where(x => x.ProductModelId != null && x.ProcessTechId > 0 && x.FactoryId != null && x.FactoryId > 0).ToList();
            DicCycle_P_F_M =
                LoadingAssignRuleEx_1.GroupBy(x => x.ProcessTechId).ToDictionary(
                    x => x.Key, y => y.GroupBy(x1 => x1.FactoryId.Value).ToDictionary(
                        x2 => x2.Key, y2 => y2.GroupBy(x3 => x3.ProductModelId.Value).ToDictionary(
                            x4 => x4.Key, y4 => y4.ToList()
                   )));

            var LoadingAssignRuleEx_2 = LoadingAssignRuleEx.Where(x => x.ProductModelId == null && x.ProcessTechId > 0 && x.FactoryId != null && x.FactoryId > 0).ToList();
            DicCycle_P_F =
                LoadingAssignRuleEx_2.GroupBy(x => x.ProcessTechId).ToDictionary(
                    x => x.Key, y => y.GroupBy(x1 => x1.FactoryId.Value).ToDictionary(
                        q2 => q2.Key, q3 => q3.ToList()));

            var LoadingAssignRuleEx_3 = LoadingAssignRuleEx.Where(x => x.ProductModelId != null && x.ProcessTechId > 0 && (x.FactoryId == null || x.FactoryId == 0)).ToList();
            DicCycle_P_M =
                LoadingAssignRuleEx_3.GroupBy(x => x.ProcessTechId).ToDictionary(
                    x => x.Key, y => y.GroupBy(q1 => q1.ProductModelId.Value).ToDictionary(
                        q2 => q2.Key, q3 => q3.ToList()));

            var LoadingAssignRuleEx_4 = LoadingAssignRuleEx.Where(x => x.ProductModelId == null && x.ProcessTechId > 0 && (x.FactoryId == 0 || x.FactoryId == null)).ToList();
            DicCycle_P =
                LoadingAssignRuleEx_4.GroupBy(x => x.ProcessTechId).ToDictionary(
                    x => x.Key, y => y.ToList());
        }

        /// <summary>
        /// When itemId is 0, the default, the item-specific search is skipped and only the
        /// dimension tiers are searched.
        /// </summary>
        public LoadingAssignRuleEx GetLoadingAssignRule(double? factoryId, double processTechId, double? productModelId, decimal Qty, double itemId = 0, List<ItemPropertyInfo> ItemPropertyInfoList = null)
        {
            //如果单个物料配置了能力规则，则使用物料的旧版能力规则，增加排序是否有匹配到物料属性
            LoadingAssignRuleEx rule = null;
            if (itemId > 0)
            {
                rule = GetLoadingAssignRule(factoryId, processTechId, Qty, itemId, ItemPropertyInfoList);
            }

            if (rule != null)
                return rule;
            else
            {
                //没有找到物料的旧版能力规则，则用以下维度查找
                double ModelId = 0;
                // A null factory becomes key 0. The two factory indexes only hold factories
                // greater than 0, so that query can only match in the model-only and process-only
                // tiers.
                double fId = factoryId ?? 0;

                if (productModelId != null)
                    ModelId = (double)productModelId;



                // Both quantity bounds are inclusive. For example, Qty 100 matches a rule spanning
                // 100 to 200, and so does Qty 200.
                Func<LoadingAssignRuleEx, bool> loadingAssignRule = x => (x.ItemId == null || x.ItemId == 0) && x.OrderQtyLower <= Qty && Qty <= x.OrderQtyUpper;

                // The tiers run from most to least specific, and each returns the first matching
                // rule in the order the service supplied them.
                if (DicCycle_P_F_M.ContainsKey(processTechId) && DicCycle_P_F_M[processTechId].ContainsKey(fId) && DicCycle_P_F_M[processTechId][fId].ContainsKey(ModelId))
                {
                    rule = DicCycle_P_F_M[processTechId][fId][ModelId].FirstOrDefault(loadingAssignRule);
                    if (rule != null)
                        return rule;
                }

                if (DicCycle_P_F.ContainsKey(processTechId) && DicCycle_P_F[processTechId].ContainsKey(fId))
                {
                    rule = DicCycle_P_F[processTechId][fId].FirstOrDefault(loadingAssignRule);

                    if (rule != null)
                        return rule;
                }

                if (DicCycle_P_M.ContainsKey(processTechId) && DicCycle_P_M[processTechId].ContainsKey(ModelId))
                {
                    rule = DicCycle_P_M[processTechId][ModelId].FirstOrDefault(loadingAssignRule);
                    if (rule != null)
                        return rule;
                }

                if (DicCycle_P.ContainsKey(processTechId))
                {
                    rule = DicCycle_P[processTechId].FirstOrDefault(loadingAssignRule);
                    if (rule != null)
                        return rule;
                }

                // Reached only when no tier matched, so the method returns null here.
                return rule;
            }


        }

        /// <summary>
        /// Searches only the factory-only and process-only indexes, so a rule that sets a product
        /// model is never picked by item.
        /// </summary>
        private LoadingAssignRuleEx GetLoadingAssignRule(double? factoryId, double processTechId, decimal Qty, double itemId, List<ItemPropertyInfo> ItemPropertyInfoList)
        {
            if (ItemPropertyInfoList == null)
                ItemPropertyInfoList = new List<ItemPropertyInfo>();

            LoadingAssignRuleEx rule = null;
            double fId = factoryId ?? 0;

            // A strict match needs the same item, the quantity in range, and property groups that
            // intersect those of the requested item.
            Func<LoadingAssignRuleEx, bool> loadingAssignRuleByItem = x => x.ItemId == itemId && x.OrderQtyLower <= Qty && Qty <= x.OrderQtyUpper
            && x.ItemPropertyInfoList.IntersectPropertyGroup(ItemPropertyInfoList);

            // These are fallback candidates: rules with no ext-prop string whose item is absent or
            // equal to the requested item.
            Func<LoadingAssignRuleEx, bool> loadingAssignRuleByItem_no_property = x => ((x.ItemId == null || x.ItemId == 0) || x.ItemId == itemId) && x.OrderQtyLower <= Qty && Qty <= x.OrderQtyUpper
            && string.IsNullOrEmpty(x.ItemExtProp);

            var noMatchProp = new List<LoadingAssignRuleEx>();
            if (DicCycle_P_F.ContainsKey(processTechId) && DicCycle_P_F[processTechId].ContainsKey(fId))
            {
                rule = DicCycle_P_F[processTechId][fId].FirstOrDefault(loadingAssignRuleByItem);
                if (rule != null)
                    return rule;
                else
                    noMatchProp.AddRange(DicCycle_P_F[processTechId][fId].Where(loadingAssignRuleByItem_no_property).ToArray());
            }

            if (DicCycle_P.ContainsKey(processTechId))
            {
                rule = DicCycle_P[processTechId].FirstOrDefault(loadingAssignRuleByItem);
                if (rule != null)
                    return rule;
                else
                    noMatchProp.AddRange(DicCycle_P[processTechId].Where(loadingAssignRuleByItem_no_property).ToArray());
            }
            // 找个最符合配置：物料 > 工厂
            return noMatchProp.OrderByDescending(x => x.ItemId).ThenByDescending(x => x.FactoryId).FirstOrDefault();
        }
    }
}
