/*
 * Fills purchase-advice records from MRP history analysis rows and pairs sales-order advices
 * across two versions. SyncPurchaseAdviceInfos groups analysis rows by supply order code and
 * passes each matching advice to SyncPurchaseAdviceInfo. That method copies demand fields from the
 * earliest row. It then finds source rows in the first or second version's lookup dictionaries,
 * chosen by isPre, and sums the stock and on-way assigned quantities. CompareSoPurchaseAdvice
 * nests both versions' advices by sales order and item key and sends groups found in both to
 * CreatePurchaseAdviceVersion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.APS.Kitting.MrpAssignHistoryReports;
using CYVIVO.APS.Kitting.MrpAssignHistoryReports.ViewModels;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Warehouses;

namespace CYVIVO.APS.Kitting.MrpVersionCompares;

public partial class CompareMrpReportHandle
{
    #region Util
    protected virtual void SyncPurchaseAdviceInfos(List<PurchaseHistoryAdviceModel> advices, List<MrpHisallAnalysisModel> srcList, bool isPre)
    {
        var supplyCodes = new HashSet<string>(advices.Select(p => p.Code).Distinct());

        // Only rows with a positive ExecuteNo are kept, sorted ascending. A code whose rows all
        // have ExecuteNo of zero or less still gets an entry, but its list is empty and the
        // single-advice sync returns early for it.
        var dicSupplyOrderCodeRelations = srcList.Where(p => supplyCodes.Contains(p.SupplyOrderCode)).GroupBy(p => p.SupplyOrderCode)
            .ToDictionary(p => p.Key, p => p.Where(a => a.ExecuteNo > 0).OrderBy(a => a.ExecuteNo).ToList());

        List<MrpHisallAnalysisModel> relatedAnalyses = null;

        foreach (var item in advices)
        {
            // Advices with no analysis rows for their code are left unchanged.
            if (!dicSupplyOrderCodeRelations.TryGetValue(item.Code, out relatedAnalyses)) { continue; }

            SyncPurchaseAdviceInfo(item, relatedAnalyses, isPre);
        }
    }

    protected virtual void SyncPurchaseAdviceInfo(PurchaseHistoryAdviceModel advice, List<MrpHisallAnalysisModel> analysisList, bool isPre)
    {
        if (advice == null || analysisList == null || analysisList.Count == 0) { return; }

        // The list arrives sorted by ExecuteNo, so this is the row with the lowest execute number,
        // and it alone drives the copied fields and the lookup keys.
        MrpHisallAnalysisModel first = analysisList.First();
        Dictionary<string, Dictionary<string, List<MrpHisallAnalysisModel>>> dicSource = null;
        Dictionary<string, List<MrpHisallAnalysisModel>> dicSourceItem = null;
        List<MrpHisallAnalysisModel> source = null;

        var relationItemKey = CreateItemKey(first.ItemId, first.ItemExtProp);
        var sourceLeafItemKey = CreateItemKey(first.DemandItemId, first.DetailItemExtProp);

        advice.DemandSourceType = first.DemandSourceType;
        advice.ItemId = first.DemandItemId;
        advice.ItemExtProp = first.DetailItemExtProp;
        advice.ItemExtPropName = first.DetailItemExtPropName;

        // These three values are filled only when the advice has none, so values already set on
        // the advice are kept.
        if (advice.SaleOrder.IsNullOrEmpty()) { advice.SaleOrder = first.SaleOrderCode; }
        if (advice.WoNo.IsNullOrEmpty()) { advice.WoNo = first.WoNo; }
        if (advice.ProductOrderCode.IsNullOrEmpty()) { advice.ProductOrderCode = first.ProductOrderCode; }

        // Branch order decides the lookup. Sales-order demand is tried first. Otherwise a work
        // order number wins over a product order code, and stock demand is tried only when neither
        // is set. Any other case leaves source null.
        if (first.DemandSourceType == DemandSourceType.SaleOrder)
        {
            var dicSoSource = isPre ? DicSoSource1 : DicSoSource2;
            if (dicSoSource.TryGetValue(first.SaleOrderCode, out dicSource) && dicSource.TryGetValue(relationItemKey, out dicSourceItem))
            {
                dicSourceItem.TryGetValue(sourceLeafItemKey, out source);
            }
        }
        else if (first.WoNo.IsNotEmpty())
        {
            var dicWoSource = isPre ? DicWoSource1 : DicWoSource2;
            if (dicWoSource.TryGetValue(first.WoNo, out dicSource) && dicSource.TryGetValue(relationItemKey, out dicSourceItem))
            {
                dicSourceItem.TryGetValue(sourceLeafItemKey, out source);
            }
        }
        else if (first.ProductOrderCode.IsNotEmpty())
        {
            var dicPoSource = isPre ? DicPoSource1 : DicPoSource2;
            if (dicPoSource.TryGetValue(first.ProductOrderCode, out dicSource) && dicSource.TryGetValue(relationItemKey, out dicSourceItem))
            {
                dicSourceItem.TryGetValue(sourceLeafItemKey, out source);
            }
        }
        else if (first.DemandSourceType == DemandSourceType.MinStock || first.DemandSourceType == DemandSourceType.StockPlan)
        {
            var dicStockSource = isPre ? DicStockSource1 : DicStockSource2;
            // Stock lookups have no order key: they go by item key, then leaf item key, then an
            // exact match on RequireDate.
            if (dicStockSource.TryGetValue(relationItemKey, out Dictionary<string, Dictionary<DateTime, List<MrpHisallAnalysisModel>>> dicStockSourceItem) && dicStockSourceItem.TryGetValue(sourceLeafItemKey, out Dictionary<DateTime, List<MrpHisallAnalysisModel>> dicStockSourceByDate))
            {
                dicStockSourceByDate.TryGetValue(first.RequireDate, out source);
            }
        }

        // When no source list is found, both assigned quantities keep whatever value the advice
        // already had.
        if (source != null)
        {
            var st = source.Where(p => p.SupplySourceType.HasValue && _StockTypes.Contains(p.SupplySourceType.Value)).ToList();
            // For example, two stock-type rows with SupplyDemandQty 5 and 3 give StockAssignQty 8.
            // With no matching rows, the field is not overwritten.
            if (st.Any()) { advice.StockAssignQty = st.Sum(p => p.SupplyDemandQty); }

            var minSt = source.Where(p => p.SupplySourceType.HasValue && _OnWayTypes.Contains(p.SupplySourceType.Value)).ToList();
            if (minSt.Any()) { advice.OnWayAssignQty = minSt.Sum(p => p.SupplyDemandQty); }
        }
    }
    protected virtual void CompareSoPurchaseAdvice()
    {
        // Each version becomes sales order, then item key built from ItemId and ItemExtProp, then
        // the advices sharing both.
        var advices1 = PurchaseAdviceList1.Where(p => p.DemandSourceType == DemandSourceType.SaleOrder).GroupBy(p => p.SaleOrder)
            .ToDictionary(p => p.Key, p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp)).ToDictionary(o => o.Key, o => o.ToList()));

        var advices2 = PurchaseAdviceList2.Where(p => p.DemandSourceType == DemandSourceType.SaleOrder).GroupBy(p => p.SaleOrder)
            .ToDictionary(p => p.Key, p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp)).ToDictionary(o => o.Key, o => o.ToList()));

        Dictionary<string, List<PurchaseHistoryAdviceModel>> dic2; List<PurchaseHistoryAdviceModel> list2;
        foreach (var saleOrderGroup in advices1)
        {
            foreach (var itemGroup in saleOrderGroup.Value)
            {
                var list1 = itemGroup.Value.ToList();
                // Only groups present under the same sales order and item key in both versions are
                // paired. Groups found in one version alone keep their IsCompared value.
                if (advices2.TryGetValue(saleOrderGroup.Key, out dic2) && dic2.TryGetValue(itemGroup.Key, out list2))
                {
                    list2.ForEach(p => p.IsCompared = true);
                    list1.ForEach(p => p.IsCompared = true);
                    CreatePurchaseAdviceVersion(list1, list2, false);
                }
            }
        }
    }
    #endregion
}
