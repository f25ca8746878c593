/*
 * Compares the product advice of two MRP versions and adds one ProductAdviceCompare per matched
 * pair or unmatched group to ProductAdviceCompareList. CompareProProductAdvice pairs version-1 and
 * version-2 records that share a sale order and item key and sets IsCompared on both sides.
 * CompareNewProductAdvice reads those flags, so it gives meaningful results only when run after
 * the pairing step; every record still unflagged is reported as present in only one version.
 * CreatePoAdviceVersion builds each compare record as change strings. ComparePurchaseAdvice syncs
 * purchase advice with the source lists, then runs the purchase comparisons in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Kitting.MrpAssignHistoryReports;
using CYVIVO.APS.Kitting.MrpAssignHistoryReports.ViewModels;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Domain;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
    public partial class CompareMrpReportHandle
    {
        /// <summary>
        /// Pairs records by sale order plus item key. Already compared records and those with an
        /// empty sale order are never matched here.
        /// </summary>
        protected virtual void CompareProProductAdvice()
        {
            // Nested lookup of sale order, then item key, then records. ToDictionary cannot throw
            // on duplicates because GroupBy keys are unique.
            var groupProductAdviceList1 =
                    ProductAdviceList1.Where(p => !p.IsCompared && p.SaleOrder.IsNotEmpty())
                        .GroupBy(p => p.SaleOrder).ToDictionary(p => p.Key, p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp))
                            .ToDictionary(a => a.Key, a => a.ToList()));
            var groupProductAdviceList2 =
               ProductAdviceList2.Where(p => !p.IsCompared && p.SaleOrder.IsNotEmpty())
                   .GroupBy(p => p.SaleOrder).ToDictionary(p => p.Key, p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp)).
                       ToDictionary(a => a.Key, a => a.ToList()));

            foreach (var itemInfos in groupProductAdviceList1)
            {
                foreach (var productAdvices in itemInfos.Value)
                {
                    var productHistoryAdviceModels1 = productAdvices.Value.ToList();

                    // An item key missing from version 2 stays uncompared here, so it is later
                    // recorded as invalid (only in version 1).
                    if (!groupProductAdviceList2.TryGetValue(itemInfos.Key, out var productAdviceActions) ||
                        !productAdviceActions.TryGetValue(productAdvices.Key, out var productAdviceModels2))
                    {
                        continue;
                    }

                    // Flagging both sides keeps these records out of CompareNewProductAdvice, so
                    // no record is reported both as matched and as one-sided.
                    productAdviceModels2.ForEach(p => p.IsCompared = true);
                    productHistoryAdviceModels1.ForEach(p =>p.IsCompared = true);
                    // Whole groups are passed, but only the codes use every record; names and
                    // quantities come from the first record of each group.
                    CreatePoAdviceVersion(productHistoryAdviceModels1, productAdviceModels2);
                }
            }
        }

        protected virtual void CompareNewProductAdvice()
        {
            var addList1 = ProductAdviceList1.Where(p => !p.IsCompared).ToList();
            // The anonymous key compares all seven fields by value. Records that differ in any one
            // field, such as WoNo, become separate compare records.
            var groupList1 = addList1.GroupBy(p =>
                    new { p.SaleOrder, p.ProductOrderCode, p.WoNo, p.DemandSourceType, p.RequireDelivery, p.ItemId, p.ItemExtProp })
                .ToDictionary(p => p.Key, p => p.ToList());
            foreach (var group in groupList1)
            {

                var addList = group.Value.ToList();
                // A null second list makes CreatePoAdviceVersion record the group as invalid (only
                // in version 1).
                CreatePoAdviceVersion(addList, null);
            }

            var addList2 = ProductAdviceList2.Where(p => !p.IsCompared).ToList();
            var groupList2 = addList2.GroupBy(p =>
                new { p.SaleOrder, p.ProductOrderCode, p.WoNo, p.DemandSourceType, p.RequireDelivery, p.ItemId, p.ItemExtProp })
                .ToDictionary(p => p.Key, p => p.ToList());

            foreach (var group in groupList2)
            {

                var addList = group.Value.ToList();
                // isReverse puts these values on the new side of the change string and records the
                // group as valid (new in version 2).
                CreatePoAdviceVersion(addList, null, true);
            }
        }

        protected virtual void CreatePoAdviceVersion(List<ProductHistoryAdviceModel> productAdvice1, List<ProductHistoryAdviceModel> productAdvice2, bool isReverse = false)
        {
            // Groups from GroupBy are never empty, so index 0 exists; header fields such as
            // SaleOrder and ItemId come from the first record only.
            var info1 = productAdvice1[0];
            var poAdviceVersion = new ProductAdviceCompare()
            {
                Id = GenerateIdHelper.GetNewId<ProductAdviceCompare>(),
                MrpVersionCompareId = NewVersionCompare.Id,
                DemandSourceType = info1.DemandSourceType,
                ProjectType = info1.ProjectType,
                SaleOrder = info1.SaleOrder,
                CreateType = info1.CreateType,
                ItemId = info1.ItemId,
                ItemExtProp = info1.ItemExtProp,
                ItemExtPropName = info1.ItemExtPropName,
                OnWayAssignQty = ""
            };
            if (productAdvice2.IsNotEmpty())
            {
                var changed = false;
                bool isChanged;
                var info2 = productAdvice2[0];
                // Codes from all records are de-duplicated in first-seen order, e.g. A, B, A gives
                // "A,B".
                var code1 = string.Join(",", productAdvice1.Select(a => a.Code).Distinct());
                var code2 = string.Join(",", productAdvice2.Select(a => a.Code).Distinct());
                poAdviceVersion.Code = GenerateChangeString(code1, code2, out isChanged);
                // isChanged from the Code comparison is overwritten here before it reaches
                // changed. CompareType therefore depends only on assign name and the three
                // quantities.
                poAdviceVersion.MrpAssignProject = GenerateChangeString(info1.AssignName, info2.AssignName, out isChanged);
                // Acts as a sticky OR: once any field differs, changed stays true.
                changed = isChanged ? isChanged : changed;
                poAdviceVersion.DemandQty = GenerateChangeString(info1.DemandQty.ToString(), info2.DemandQty.ToString(), out isChanged);
                changed = isChanged ? isChanged : changed;
                poAdviceVersion.StockAssignQty = GenerateChangeString(info1.StockAssignQty.ToString(), info2.StockAssignQty.ToString(), out isChanged);
                changed = isChanged ? isChanged : changed;
                poAdviceVersion.InProcessAssignQty = GenerateChangeString(info1.InProcessAssignQty.ToString(), info2.InProcessAssignQty.ToString(), out isChanged);
                changed = isChanged ? isChanged : changed;
                // Update when at least one compared field differs, otherwise Equal.
                poAdviceVersion.CompareType = changed ? CompareType.Update : CompareType.Equal;
            }
            else
            {
                // Each field becomes value, ChangeKey, then an empty or zero "other side".
                var code1 = new List<object>() { string.Join(",", productAdvice1.Select(a => a.Code).Distinct()), ChangeKey, string.Empty };
                var assignName1 = new List<object>() { info1.AssignName, ChangeKey, string.Empty };
                var demandQty1 = new List<object>();
                // A quantity of zero or less leaves the list empty, so that field concatenates to
                // an empty string instead of a change pair.
                if (info1.DemandQty > 0)
                {
                    demandQty1.AddRange(new List<object>() { info1.DemandQty, ChangeKey, 0 });
                }

                var stockAssignQty1 = new List<object>();
                if (info1.StockAssignQty > 0)
                {
                    stockAssignQty1.AddRange(new List<object>() { info1.StockAssignQty, ChangeKey, 0 });
                }
                var inProcessAssignQty = new List<object>();
                if (info1.InProcessAssignQty > 0)
                {
                    inProcessAssignQty.AddRange(new List<object>() { info1.InProcessAssignQty, ChangeKey, 0 });
                }
                // Reversal moves the value to the new side: demand 5 gives 5, ChangeKey, 0
                // normally, and 0, ChangeKey, 5 when reversed. An empty list stays empty.
                if (isReverse)
                {
                    code1.Reverse();
                    assignName1.Reverse();
                    demandQty1.Reverse();
                    stockAssignQty1.Reverse();
                    inProcessAssignQty.Reverse();
                }
                poAdviceVersion.Code = string.Concat(code1);
                poAdviceVersion.MrpAssignProject = string.Concat(assignName1);
                poAdviceVersion.DemandQty = string.Concat(demandQty1);
                poAdviceVersion.StockAssignQty = string.Concat(stockAssignQty1);
                poAdviceVersion.InProcessAssignQty = string.Concat(inProcessAssignQty);
                // Reversed groups exist only in version 2 and are Valid; the others exist only in
                // version 1 and are Invalid.
                poAdviceVersion.CompareType = isReverse ? CompareType.Valid : CompareType.Invalid;
            }

            ProductAdviceCompareList.Add(poAdviceVersion);
        }

        protected virtual void ComparePurchaseAdvice()
        {
            // Version 1 is synced with its own source list before version 2, and both sync calls
            // come before any comparison.
            SyncPurchaseAdviceInfos(PurchaseAdviceList1, SourceList1, true);
            SyncPurchaseAdviceInfos(PurchaseAdviceList2, SourceList2, false);

            CompareSoPurchaseAdvice();
            CompareWoPurchaseAdvice();
            ComparePoPurchaseAdvice();
            CompareStockPurchaseAdvice();
            CompareProPurchaseAdvice();
            // Runs after every specific comparer in this sequence.
            CompareNewPurchaseAdvice();
        }
    }
}
