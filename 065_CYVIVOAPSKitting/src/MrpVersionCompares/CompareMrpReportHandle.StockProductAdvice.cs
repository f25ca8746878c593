/*
 * Pairs purchase-advice rows from two MRP result lists so that CreatePoAdviceVersion can record
 * each matched pair. Production-order advice is matched by order code and then by item key.
 * Minimum-stock and stock-plan advice is matched by item key and then by RequireDelivery. Both
 * methods skip rows already flagged IsCompared and flag every row they match on both sides, so the
 * order of calls decides which rows each method claims.
 */
using CYVIVO.APS.Kitting.MrpAssignHistoryReports.ViewModels;
using CYVIVO.APS.Kitting.MrpAssignReports;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
    /// <summary>
    /// 物需運算版本差異報表處理
    /// </summary>
    public partial class CompareMrpReportHandle
    {
        /// <summary>
        /// 比較建議採購版本差異
        /// </summary>
        protected virtual void ComparePoProductAdvice()
        {
            // Groups the version-1 rows that have a production order by order code, then by a key
            // built from item id and extension property.
            var mo1 = ProductAdviceList1
                .Where(p => p.ProductOrderCode.IsNotEmpty() && !p.IsCompared)
                .GroupBy(p => p.ProductOrderCode)
                .ToDictionary(p => p.Key, p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp)).ToDictionary(a => a.Key, a => a.ToList()));

            var mo2 = ProductAdviceList2
                .Where(p => p.ProductOrderCode.IsNotEmpty() && !p.IsCompared)
                .GroupBy(p => p.ProductOrderCode)
                .ToDictionary(p => p.Key, p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp)).ToDictionary(a => a.Key, a => a.ToList()));

            foreach (var item1 in mo1)
            {
                foreach (var item2 in item1.Value)
                {
                    var mo11 = item2.Value.ToList();
                    // A group pairs only when version 2 has the same order code and the same item
                    // key; otherwise its rows stay unflagged for later comparisons.
                    if (mo2.TryGetValue(item1.Key, out var a) && a.TryGetValue(item2.Key, out var b))
                    {
                        // Flagging both sides keeps these rows out of any comparison run after
                        // this one, because every query here filters on IsCompared.
                        b.ForEach(p => p.IsCompared = true);
                        mo11.ForEach(p => p.IsCompared = true);

                        CreatePoAdviceVersion(mo11, b, false);
                    }
                }
            }
        }

        /// <summary>
        /// 比較安全庫存比較差異
        /// </summary>
        protected virtual void CompareStockProductAdvice()
        {
            var stockTypes = new List<DemandSourceType>() { DemandSourceType.MinStock, DemandSourceType.StockPlan };

            // Two rows for one item with different RequireDelivery values land in separate inner
            // groups.
            var mo1 = ProductAdviceList1
                .Where(p => stockTypes.Contains(p.DemandSourceType) && !p.IsCompared)
                .GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp))
                .ToDictionary(a => a.Key, b => b
                    .GroupBy(c => c.RequireDelivery)
                    .ToDictionary(c => c.Key, c => c.ToList()));

            var mo2 = ProductAdviceList2
                .Where(p => stockTypes.Contains(p.DemandSourceType) && !p.IsCompared)
                .GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp))
                .ToDictionary(a => a.Key, b => b
                    .GroupBy(c => c.RequireDelivery)
                    .ToDictionary(c => c.Key, c => c.ToList()));

            foreach (var item1 in mo1)
            {
                foreach (var item2 in item1.Value)
                {
                    var mo11 = item2.Value.ToList();
                    // Each inner group pairs only with version-2 rows that have the same item key
                    // and the same RequireDelivery value.
                    if (mo2.TryGetValue(item1.Key, out var a) && a.TryGetValue(item2.Key, out var b))
                    {
                        b.ForEach(p => p.IsCompared = true);
                        mo11.ForEach(p => p.IsCompared = true);

                        CreatePoAdviceVersion(mo11, b, false);
                    }
                }
            }
        }
    }
}
