/*
 * Pairs purchase advice records from two MRP result lists so that each match is recorded once. One
 * pass groups records by work order number and another by product order code. Within each order,
 * records are grouped again by a key built from item id and extension property. A group found in
 * both lists is marked compared on both sides and handed to CreatePurchaseAdviceVersion.
 * Already-compared records are filtered out, so whichever pass runs first claims the records it
 * matches.
 */
using CYVIVO.APS.Kitting.MrpAssignHistoryReports.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
    public partial class CompareMrpReportHandle
    {
        protected virtual void CompareWoPurchaseAdvice()
        {
            // Only records that have a work order number and are not yet compared take part. For
            // example, two list-1 rows for order W1 with the same item form one group, which is
            // matched against list 2's W1 group for that item.
            var compare1 = PurchaseAdviceList1.Where(p => p.WoNo.IsNotEmpty() && !p.IsCompared).GroupBy(p => p.WoNo)
                .ToDictionary(p => p.Key, p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp)).ToDictionary(a => a.Key, a => a.ToList()));
            var compare2 = PurchaseAdviceList2.Where(p => p.WoNo.IsNotEmpty() && !p.IsCompared).GroupBy(p => p.WoNo)
    .ToDictionary(p => p.Key, p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp)).ToDictionary(a => a.Key, a => a.ToList()));
            foreach (var item2 in compare1)
            {
                foreach (var item3 in item2.Value)
                {
                    List<PurchaseHistoryAdviceModel> histories = item3.Value.ToList();
                    // A group that is missing from either side is skipped, and its records stay
                    // unmarked for later passes.
                    if (compare2.TryGetValue(item2.Key, out var PoPurchaseAdvice) && PoPurchaseAdvice.TryGetValue(item3.Key, out var PurchaseHistoryList))
                    {
                        // Both sides are marked before the call, so a pass run later does not pair
                        // these records again.
                        PurchaseHistoryList.ForEach(p => p.IsCompared = true);
                        histories.ForEach(p => p.IsCompared = true);

                        CreatePurchaseAdviceVersion(histories, PurchaseHistoryList, false);
                    }

                }
            }

        }
        protected virtual void ComparePoPurchaseAdvice()
        {
            // This pass matches the same way as the work-order pass, but keys on product order
            // code.
            var compare1 = PurchaseAdviceList1.Where(p => p.ProductOrderCode.IsNotEmpty() && !p.IsCompared).GroupBy(p => p.ProductOrderCode)
                .ToDictionary(p => p.Key, p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp)).ToDictionary(a => a.Key, a => a.ToList()));
            var compare2 = PurchaseAdviceList2.Where(p => p.ProductOrderCode.IsNotEmpty() && !p.IsCompared).GroupBy(p => p.ProductOrderCode)
    .ToDictionary(p => p.Key, p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp)).ToDictionary(a => a.Key, a => a.ToList()));
            foreach (var item2 in compare1)
            {
                foreach (var item3 in item2.Value)
                {
                    List<PurchaseHistoryAdviceModel> histories = item3.Value.ToList();
                    if (compare2.TryGetValue(item2.Key, out var PoPurchaseAdvice) && PoPurchaseAdvice.TryGetValue(item3.Key, out var PurchaseHistoryList))
                    {
                        PurchaseHistoryList.ForEach(p => p.IsCompared = true);
                        histories.ForEach(p => p.IsCompared = true);

                        CreatePurchaseAdviceVersion(histories, PurchaseHistoryList, false);
                    }

                }
            }
        }

    }
}
