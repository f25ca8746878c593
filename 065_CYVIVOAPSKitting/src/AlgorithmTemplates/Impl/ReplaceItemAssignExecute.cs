/*
 * Allocates supplies of substitute items to demand details that have a replacement rule, skipping
 * details flagged for combination allocation. AssignItem looks up the rule and its substitute
 * items, wraps each substitute supply with that item's replace rate and priority, and picks a
 * strategy from the rule: stock-ratio splitting, a single substitute style, or several styles
 * ranked by priority or by stock. Quantities are compared in demand units (supply remainder
 * divided by replace rate). Every strategy allocates through AssignItemBySupplyInfo, whose true
 * result means the line is filled and stops further allocation.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Relations;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.APS.Kitting.ItemReplaces;
using CYVIVO.Items.ProductBoms;
using System;
namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Impl
{
    [Serializable]
    [MonitorPoint("替代料分配", "对配置了替代料的需求进行供给分配", InterfaceType.Executing, KittingProjectType.ShortKiiting | KittingProjectType.LongKitting)]
    public class ReplaceItemAssignExecute : ItemAssignExecute
    {
        /// <summary>
        /// Identifies this step's allocation mode to the base ItemAssignExecute.
        /// </summary>
        protected override AssignMode CurrAssignMode
        {
            get { return AssignMode.ReplaceItemAssignProcess; }
        }



        protected override bool CanAssign(DemandInfo demand, DemandDetailInfo demandDetail)
        {
            // A bitwise test, so a detail carrying the combination flag is refused even when other
            // mode flags are also set.
            if ((demandDetail.AssignMode & AssignMode.CombinationItemAssignProcess) != 0) return false;
            return true;
        }

        protected override void AssignItem(DemandInfo demand, DemandDetailInfo demandDetail, Dictionary<double, List<SupplyInfo>> dicSupply)
        {
            var itemId = demandDetail.ItemId;
            var itemReplacePool = KittingManager.ItemReplacePool;
            var supplyPool = KittingManager.SupplyPool;

            // The rule is matched on factory, customer, product, item and the detail's properties;
            // with no match the detail is left untouched.
            var itemReplace = itemReplacePool.GetItemReplace(demand.FactoryId, demand.CustomerId, demand.ProductId, itemId, demandDetail.PropertyInfoList);
            if (itemReplace == null)
            {
                return;
            }
            // In original-first mode, substitutes are only used for what is still open: a detail
            // already marked as assigned, or with nothing remaining, is skipped.
            if (itemReplace.ReplaceMode == ReplaceMode.OrgPriorReplace)
            {
                if (demandDetail.AssignMarking || demandDetail.RemainQty == 0)
                {
                    return;
                }
            }
            var itemReplaceDetailList = itemReplacePool.GetItemReplaceDetailList(itemReplace);
            if (itemReplaceDetailList.IsNullOrEmpty())
            {
                return;
            }
            // Stock-ratio mode redistributes the whole requirement, so the detail's existing
            // relations are cleared before the ratio path reads RemainQty.
            if (itemReplace.ReplaceMode == ReplaceMode.StockRatioReplace)
            {
                var supplyDemandPool = KittingManager.SupplyDemandPool;
                supplyDemandPool.RemoveRelationByDemandDetail(demandDetail, null, false);
            }

            // One entry per supply of each substitute item, each keeping its own rate and priority
            // so that later grouping by item style can rank and convert quantities.
            List<ReplaceSupplyInfo> replaceSupplyInfoList = new List<ReplaceSupplyInfo>();
            foreach (var d in itemReplaceDetailList)
            {
                var supplyList = supplyPool.GetSupplyInfo(d.ItemId, d.PropertyInfoList, demand.RequireStartDate, dicSupply);
                foreach (var supply in supplyList)
                {
                    var replaceSupply = new ReplaceSupplyInfo();
                    replaceSupply.SupplyInfo = supply;
                    replaceSupply.ItemStyles = supply.GetItemStyle();
                    replaceSupply.ReplaceRate = d.ReplaceRate;
                    replaceSupply.Prority = d.Prority;
                    replaceSupplyInfoList.Add(replaceSupply);
                }
            }
            if (itemReplace.ReplaceMode == ReplaceMode.StockRatioReplace)
            {
                AssignManyItemByStockRate(demand, demandDetail, replaceSupplyInfoList);
            }
            else
            {
                // A rule capped at one item gets a single style; otherwise IsMinItemCount chooses
                // stock-first ranking over priority-first ranking.
                if (itemReplace.MaxItemCount == 1)
                {
                    AssignOneItem(demand, demandDetail, replaceSupplyInfoList);
                }
                else
                {
                    if (itemReplace.IsMinItemCount)
                    {
                        AssignManyItemReduceStock(demand, demandDetail, replaceSupplyInfoList, itemReplace.MaxItemCount);
                    }
                    else
                    {
                        AssignManyItem(demand, demandDetail, replaceSupplyInfoList, itemReplace.MaxItemCount);
                    }

                }

            }
        }

        /// <summary>
        /// 按照库存比例进行配料
        /// </summary>
        protected virtual void AssignManyItemByStockRate(DemandInfo demand, DemandDetailInfo demandDetail, List<ReplaceSupplyInfo> replaceSupplyInfoList)
        {
            // Runs after the clearing in AssignItem, so RemainQty is the full open quantity of the
            // detail.
            var requireQty = demandDetail.RemainQty;
            // Stock is converted to demand units; with rate 2, a supply of 20 covers 10.
            var totalStockQty = replaceSupplyInfoList.Sum(p => p.SupplyInfo.RemainSupplyQty / p.ReplaceRate);
            // Proportional splitting is used only when all substitutes together cover the
            // requirement; otherwise the supplies are taken in list order with no style cap.
            if (totalStockQty >= requireQty)
            {
                var replaceItemGroup = replaceSupplyInfoList.GroupBy(p => p.ItemStyles).Select(p => new
                {
                    ItemStyleKey = p.Key,
                    RemainSupplyQty = p.Sum(a => a.SupplyInfo.RemainSupplyQty / a.ReplaceRate),
                    SupplyList = p.OrderBy(a => a.SupplyInfo.SupplyDate).ToList()
                }).ToList();
                foreach (var item in replaceItemGroup)
                {
                    // Each style gets a share proportional to its stock, rounded up. Example:
                    // requirement 10, style A holds 30 and style B holds 10 (total 40): A gets
                    // ceil(7.5)=8 and B gets ceil(2.5)=3.
                    var thisRequireQty = Math.Ceiling(requireQty * item.RemainSupplyQty / totalStockQty);
                    // Rounding up can overshoot, so the share is capped at what the detail still
                    // needs; in the example B's 3 becomes 2 once A's 8 is allocated.
                    if (thisRequireQty > demandDetail.RemainQty) thisRequireQty = demandDetail.RemainQty;
                    foreach (var supply in item.SupplyList)
                    {
                        // Earliest supplies are used first, each giving at most the style's
                        // remaining share.
                        var thisAssignQty = supply.SupplyInfo.RemainSupplyQty / supply.ReplaceRate;
                        if (thisAssignQty > thisRequireQty)
                        {
                            thisAssignQty = thisRequireQty;
                        }
                        // The share is converted back to item units before allocation; 5 demand
                        // units at rate 2 allocate 10 of the substitute.
                        var thisRequireItemQty = thisAssignQty * supply.ReplaceRate;
                        thisRequireQty -= thisAssignQty;
                        var isLineFilled = AssignItemBySupplyInfo(demand, demandDetail, supply.SupplyInfo, thisRequireItemQty, supply.ReplaceRate);
                        // Leaves only this style's loop; later styles are still visited.
                        if (isLineFilled)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // Passes a fresh style list and a cap of 999, so in practice no style limit
                // applies.
                AssignItemByReplaceSupply(demand, demandDetail, replaceSupplyInfoList, new List<string>(), 999);
            }
        }

        /// <summary>
        /// 替代料唯一
        /// </summary>
        protected virtual void AssignOneItem(DemandInfo demand, DemandDetailInfo demandDetail, List<ReplaceSupplyInfo> replaceSupplyInfoList)
        {
            var requireQty = demandDetail.RemainQty;
            var supplyDemandPool = KittingManager.SupplyDemandPool;
            var assignResult = supplyDemandPool.GetRelationByDemandDetailId(demandDetail.GetDemandDetailKey());
            // Unlocked existing allocations count toward the requirement, so the chosen style must
            // cover them as well as the open quantity.
            requireQty += assignResult.Where(p => !p.IsLocked).Sum(p => p.DemandQty);
            // Only styles whose stock alone covers the requirement qualify; among them the lowest
            // Prority value wins.
            var validateReplaceSupplyList = replaceSupplyInfoList.GroupBy(p => p.ItemStyles).Select(p => new
            {
                ItemStyleKey = p.Key,
                RemainSupplyQty = p.Sum(a => a.SupplyInfo.RemainSupplyQty / a.ReplaceRate),
                Prority = p.First().Prority,
                SupplyList = p.ToList()
            }).Where(p => p.RemainSupplyQty >= requireQty).OrderBy(p => p.Prority).Select(p => p.SupplyList).FirstOrDefault();
            // When no single style qualifies, nothing changes and the existing relations stay in
            // place.
            if (validateReplaceSupplyList.IsNullOrEmpty())
            {
                return;
            }
            validateReplaceSupplyList = validateReplaceSupplyList.OrderBy(p => p.SupplyInfo.SupplyDate).ToList();
            if (validateReplaceSupplyList.Any())
            {
                //清空需求的所有子供需关系
                supplyDemandPool.RemoveRelationByDemandDetail(demandDetail, null, false);
                for (int i = 0; i < validateReplaceSupplyList.Count; i++)
                {
                    var supply = validateReplaceSupplyList[i];
                    // Each supply offers its full remainder, earliest date first, until the line
                    // is filled.
                    var isLineFilled = AssignItemBySupplyInfo(demand, demandDetail, supply.SupplyInfo, supply.SupplyInfo.RemainSupplyQty, supply.ReplaceRate);
                    if (isLineFilled)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 配多种料物料
        /// </summary>
        protected virtual void AssignManyItem(DemandInfo demand, DemandDetailInfo demandDetail, List<ReplaceSupplyInfo> replaceSupplyInfoList, int? replaceNum)
        {
            // A missing item cap defaults to 999.
            if (!replaceNum.HasValue)
            {
                replaceNum = 999;
            }
            List<string> supplyItemStyles = new List<string>();
            var supplyDemandPool = KittingManager.SupplyDemandPool;
            var assignResult = supplyDemandPool.GetRelationByDemandDetailId(demandDetail.GetDemandDetailKey());
            // Styles already in unlocked allocations are counted first, so they use up slots of
            // the cap.
            supplyItemStyles.AddRange(assignResult.Where(p => !p.IsLocked).Select(p => p.Supply.GetItemStyle()).Distinct());
            // Styles are ranked by priority, then by larger stock, and only the top replaceNum are
            // kept; each style's supplies keep date order.
            var validateReplaceSupplyList = replaceSupplyInfoList.GroupBy(p => p.ItemStyles).Select(p => new
            {
                ItemStyleKey = p.Key,
                RemainSupplyQty = p.Sum(a => a.SupplyInfo.RemainSupplyQty / a.ReplaceRate),
                Prority = p.First().Prority,
                SupplyList = p.OrderBy(a => a.SupplyInfo.SupplyDate).ToList()
            }).OrderBy(p => p.Prority).ThenByDescending(p => p.RemainSupplyQty).Take(replaceNum.Value).SelectMany(p => p.SupplyList).ToList();
            // When no existing allocation is of the original item with overlapping properties and
            // the kept stock can't cover the remainder, the cap drops by one. Example: cap 3,
            // stock 5 against a remainder of 8 allows only 2 distinct styles.
            if (!assignResult.Any(p => p.Supply.ItemId == demandDetail.ItemId && p.Supply.PropertyInfoList.IntersectPropertyGroup(demandDetail.PropertyInfoList)) && validateReplaceSupplyList.Sum(a => a.SupplyInfo.RemainSupplyQty / a.ReplaceRate) < demandDetail.RemainQty)
            {
                replaceNum--;
            }
            AssignItemByReplaceSupply(demand, demandDetail, validateReplaceSupplyList, supplyItemStyles, replaceNum);
        }

        /// <summary>
        /// 配多种料物料(先配库存最多的)
        /// </summary>
        protected virtual void AssignManyItemReduceStock(DemandInfo demand, DemandDetailInfo demandDetail, List<ReplaceSupplyInfo> replaceSupplyInfoList, int? replaceNum)
        {
            if (!replaceNum.HasValue)
            {
                replaceNum = 999;
            }
            List<string> supplyItemStyles = new List<string>();
            CYVIVO.APS.Kitting.AlgorithmTemplates.Relations.MrpSupplyDemandPool supplyDemandPool = KittingManager.SupplyDemandPool;
            var assignResult = supplyDemandPool.GetRelationByDemandDetailId(demandDetail.GetDemandDetailKey());
            supplyItemStyles.AddRange(assignResult.Where(p => !p.IsLocked).Select(p => p.Supply.GetItemStyle()).Distinct());
            // Exhausted supplies are dropped, then styles are ranked by larger stock first and
            // priority second.
            var validateReplaceSupplyList = replaceSupplyInfoList.Where(p => p.SupplyInfo.RemainSupplyQty > 0).GroupBy(p => p.ItemStyles).Select(p => new
            {
                ItemStyleKey = p.Key,
                RemainSupplyQty = p.Sum(a => a.SupplyInfo.RemainSupplyQty / a.ReplaceRate),
                Prority = p.First().Prority,
                SupplyList = p.OrderBy(a => a.SupplyInfo.SupplyDate).ToList()
            }).OrderByDescending(p => p.RemainSupplyQty).ThenBy(p => p.Prority).Take(replaceNum.Value).SelectMany(p => p.SupplyList).ToList();
            // Same cap reduction as in AssignManyItem.
            if (!assignResult.Any(p => p.Supply.ItemId == demandDetail.ItemId && p.Supply.PropertyInfoList.IntersectPropertyGroup(demandDetail.PropertyInfoList)) && validateReplaceSupplyList.Sum(a => a.SupplyInfo.RemainSupplyQty / a.ReplaceRate) < demandDetail.RemainQty)
            {
                replaceNum--;
            }
            AssignItemByReplaceSupply(demand, demandDetail, validateReplaceSupplyList, supplyItemStyles, replaceNum);
        }

        /// <summary>
        /// Allocates the supplies in list order, stopping when the line is filled or when one more
        /// distinct style would exceed replaceNum; returns whether the line was filled.
        /// </summary>
        protected virtual bool AssignItemByReplaceSupply(DemandInfo demand, DemandDetailInfo demandDetail, List<ReplaceSupplyInfo> validateSupplys, List<string> supplyItemStyles, int? replaceNum)
        {
            bool isLineFilled = false;
            for (int i = 0; i < validateSupplys.Count; i++)
            {
                var supply = validateSupplys[i];
                // Appends to the caller's list, so styles from earlier allocations count toward
                // the cap. Example: cap 2 with {A} already present: A and B are allocated, and C
                // stops the loop.
                supplyItemStyles.Add(supply.ItemStyles);
                // When replaceNum is null, the lifted comparison is false, so no cap applies.
                if (supplyItemStyles.Distinct().Count() > replaceNum)
                {
                    break;
                }
                isLineFilled = AssignItemBySupplyInfo(demand, demandDetail, supply.SupplyInfo, supply.SupplyInfo.RemainSupplyQty, supply.ReplaceRate);
                if (isLineFilled)
                {
                    break;
                }
            }
            return isLineFilled;
        }


    }
}
