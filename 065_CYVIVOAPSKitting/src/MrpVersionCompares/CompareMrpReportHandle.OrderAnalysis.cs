/*
 * Pairs rows of two MRP result lists that share the same order, the same item and the same demand
 * item, and passes each matched pair to CreateSOAnalysisVersion. Each pass builds a three-level
 * dictionary per list. The levels are keyed by order number, then CreateItemKey of ItemId and
 * ItemExtProp, then CreateItemKey of DemandItemId and DetailItemExtProp. Rows already flagged
 * IsCompared are left out, and matched rows on both sides get the flag, so a row claimed by one
 * pass is skipped by any pass that runs after it. Rows with no counterpart in the other list stay
 * unflagged.
 */
using System.Linq;
using CYVIVO.APS.Kitting.MrpAssignHistoryReports;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
    public partial class CompareMrpReportHandle
    {
        protected virtual void ComparePoAnalysis()
        {
            // Only rows with a product order code take part. GroupBy makes each key unique, so
            // ToDictionary cannot meet a duplicate key at any level.
            DicPoSource1 = SourceList1.Where(p => p.ProductOrderCode.IsNotEmpty()
                && !p.IsCompared).GroupBy(p => p.ProductOrderCode).ToDictionary(p => p.Key,
               p => p.GroupBy(a => CreateItemKey(a.ItemId,a.ItemExtProp)).ToDictionary(a => a.Key,
                   a => a.GroupBy(b => CreateItemKey(b.DemandItemId,b.DetailItemExtProp)).ToDictionary(b => b.Key, b => b.ToList())));

            DicPoSource2 = SourceList2.Where(p => p.ProductOrderCode.IsNotEmpty()
                && !p.IsCompared).GroupBy(p => p.ProductOrderCode).ToDictionary(p => p.Key,
                p => p.GroupBy(a => CreateItemKey(a.ItemId,a.ItemExtProp)).ToDictionary(a => a.Key,
                    a => a.GroupBy(b => CreateItemKey(b.DemandItemId,b.DetailItemExtProp)).ToDictionary(b => b.Key, b => b.ToList())));

            foreach (var item in DicPoSource1)
            {
                foreach (var clItem in item.Value)
                {
                    foreach (var kltem in clItem.Value)
                    {
                        var poNo = item.Key;
                        var parentItemKey = clItem.Key;
                        var itemKey = kltem.Key;
                        var itemValue = kltem.Value.ToList();

                        // All three keys must match. If the second list lacks the order, item or
                        // demand item key, both sides stay unflagged and remain available to later
                        // passes.
                        if (DicPoSource2.TryGetValue(poNo, out var dicItem) &&
                            dicItem.TryGetValue(parentItemKey, out var ldicItem) &&
                            ldicItem.TryGetValue(itemKey, out var resultMrpList))
                        {
                            // Flagging happens before the call, so these rows drop out the next
                            // time any of these dictionaries is rebuilt from the source lists.
                            resultMrpList.ForEach(p => p.IsCompared = true);
                            itemValue.ForEach(p => p.IsCompared = true);
                            CreateSOAnalysisVersion(itemValue, resultMrpList, false);
                        }
                    }
                }
            }
        }
        protected virtual void CompareWoAnalysis()
        {
            // Same grouping as the product order pass but keyed by WoNo. Rows carrying both
            // numbers are matched here only if no earlier pass flagged them.
            DicWoSource1 = SourceList1.Where(p => p.WoNo.IsNotEmpty()
               && !p.IsCompared).GroupBy(p => p.WoNo).ToDictionary(p => p.Key,
              p => p.GroupBy(a => CreateItemKey(a.ItemId,a.ItemExtProp)).ToDictionary(a => a.Key,
                  a => a.GroupBy(b => CreateItemKey(b.DemandItemId,b.DetailItemExtProp)).ToDictionary(b => b.Key, b => b.ToList())));

            DicWoSource2 = SourceList2.Where(p => p.WoNo.IsNotEmpty()
                && !p.IsCompared).GroupBy(p => p.WoNo).ToDictionary(p => p.Key,
                p => p.GroupBy(a => CreateItemKey(a.ItemId,a.ItemExtProp)).ToDictionary(a => a.Key,
                    a => a.GroupBy(b => CreateItemKey(b.DemandItemId,b.DetailItemExtProp)).ToDictionary(b => b.Key, b => b.ToList())));

            foreach (var item in DicWoSource1)
            {
                foreach (var clItem in item.Value)
                {
                    foreach (var kltem in clItem.Value)
                    {
                        // Despite its name, poNo holds the work order number here.
                        var poNo = item.Key;
                        var parentItemKey = clItem.Key;
                        var itemKey = kltem.Key;
                        var itemValue = kltem.Value.ToList();

                        if (DicWoSource2.TryGetValue(poNo, out var dicItem) &&
                            dicItem.TryGetValue(parentItemKey, out var ldicItem) &&
                            ldicItem.TryGetValue(itemKey, out var resultMrpList))
                        {
                            resultMrpList.ForEach(p => p.IsCompared = true);
                            itemValue.ForEach(p => p.IsCompared = true);
                            CreateSOAnalysisVersion(itemValue, resultMrpList, false);
                        }
                    }
                }
            }
        }
    }
}
