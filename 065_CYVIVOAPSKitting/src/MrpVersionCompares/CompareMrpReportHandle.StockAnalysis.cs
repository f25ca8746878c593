/*
 * Pairs demand-source records from SourceList1 and SourceList2 that share the same grouping keys
 * and passes each matched pair of groups to CreateSOAnalysisVersion. The stock-plan comparison
 * takes only MinStock and StockPlan records, keyed by item, demand item and require date. The
 * project comparison takes records with a non-empty sale order code, keyed by sale order, item and
 * demand item. Both skip records already flagged IsCompared and flag every record in a matched
 * group, so a matched record drops out of any comparison that builds its dictionaries later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.MrpAssignHistoryReports;
using CYVIVO.APS.Kitting.MrpAssignReports;
/*
 说明：
   比较计划来源逻辑处理
 */

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
    public partial class CompareMrpReportHandle
    {
        /// <summary>
        /// 库存计划比较
        /// </summary>
        protected virtual void CompareStockPlanAnalysis()
        {
            // 库存计划
            var demandTypes = new List<DemandSourceType>()
                { DemandSourceType.MinStock
                , DemandSourceType.StockPlan};

            // Builds a three-level lookup: item key, then demand item key, then require date, each
            // leading to the list of records. For example, two StockPlan records for the same
            // item, demand item and date fall into one list.
            DicStockSource1 = SourceList1.Where(p => demandTypes.Contains(p.DemandSourceType) && !p.IsCompared)
                .GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp))
                .ToDictionary(a => a.Key, a => a.GroupBy(b => CreateItemKey(b.DemandItemId, b.DetailItemExtProp))
                            .ToDictionary(b => b.Key, b => b.GroupBy(c => c.RequireDate)
                                .ToDictionary(c => c.Key, c => c.ToList())));
            DicStockSource2 = SourceList2.Where(p => demandTypes.Contains(p.DemandSourceType) && !p.IsCompared)
                .GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp))
                .ToDictionary(a => a.Key, a => a.GroupBy(b => CreateItemKey(b.DemandItemId, b.DetailItemExtProp))
                            .ToDictionary(b => b.Key, b => b.GroupBy(c => c.RequireDate)
                                .ToDictionary(c => c.Key, c => c.ToList())));

            // Only side 1 is walked, so a group that exists only in side 2 is never visited and
            // stays unflagged.
            foreach (var hashvella in DicStockSource1)
            {
                foreach (var hashvellb in hashvella.Value)
                {
                    foreach (var hashvellc in hashvellb.Value)
                    {
                        var source1 = hashvellc.Value.ToList();

                        // A group matches only when side 2 has the same item key, demand item key
                        // and require date. Otherwise nothing is flagged and the records remain
                        // open for later comparisons.
                        if (DicStockSource2.TryGetValue(hashvella.Key, out var dicSource2Remark7)
                            && dicSource2Remark7.TryGetValue(hashvellb.Key, out var dicsource2RemarkList)
                            && dicsource2RemarkList.TryGetValue(hashvellc.Key, out var source2List))
                        {
                            // Both sides are flagged before the call, so these records are
                            // excluded from any dictionary built after this point.
                            source2List.ForEach(p => p.IsCompared = true);
                            source1.ForEach(p => p.IsCompared = true);
                            CreateSOAnalysisVersion(source1, source2List, false);
                        }
                    }
                }


            }
        }

        /// <summary>
        /// 项目分析比较
        /// </summary>
        protected virtual void CompareProAnalysis()
        {
            // 根据销售订单分组
            DicSoSource1 = SourceList1.Where(p => !p.IsCompared && p.SaleOrderCode.IsNotEmpty())
                    .GroupBy(p => p.SaleOrderCode)
                    .ToDictionary(p => p.Key, p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp))
                                .ToDictionary(a => a.Key, a => a.GroupBy(b => CreateItemKey(b.DemandItemId, b.DetailItemExtProp))
                                        .ToDictionary(b => b.Key, b => b.ToList())));

            // 根据销售订单分组
            DicSoSource2 = SourceList2.Where(p => !p.IsCompared && p.SaleOrderCode.IsNotEmpty())
                    .GroupBy(p => p.SaleOrderCode)
                    .ToDictionary(p => p.Key, p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp))
                                .ToDictionary(a => a.Key, a => a.GroupBy(b => CreateItemKey(b.DemandItemId, b.DetailItemExtProp))
                                        .ToDictionary(b => b.Key, b => b.ToList())));


            // Require date is not a key here, so records in one sale order, item and demand item
            // are compared together even when their dates differ.
            foreach (var hashvella in DicSoSource1)
            {
                foreach (var hashvellb in hashvella.Value)
                {
                    foreach (var hashvellc in hashvellb.Value)
                    {
                        var source1 = hashvellc.Value.ToList();

                        // As above, a missing sale order, item or demand item key on side 2 leaves
                        // this group unmatched and unflagged.
                        if (DicSoSource2.TryGetValue(hashvella.Key, out var dicSource2Remark7)
                            && dicSource2Remark7.TryGetValue(hashvellb.Key, out var dicsource2RemarkList)
                            && dicsource2RemarkList.TryGetValue(hashvellc.Key, out var source2List))
                        {
                            source2List.ForEach(p => p.IsCompared = true);
                            source1.ForEach(p => p.IsCompared = true);
                            CreateSOAnalysisVersion(source1, source2List, false);
                        }
                    }
                }


            }
        }
    }
}
