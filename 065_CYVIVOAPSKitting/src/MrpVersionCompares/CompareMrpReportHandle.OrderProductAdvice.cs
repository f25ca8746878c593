/*
 * Fills product advice records from MRP analysis rows and pairs advice records between two MRP
 * versions. SyncProductAdviceInfo copies missing order fields from the first analysis row. It then
 * finds matching analysis rows in one version's source dictionaries and sums their stock and
 * in-process supply quantities. The Compare methods group both advice lists by order and item key
 * and mark groups found in both versions as compared. They then hand each pair to
 * CreatePoAdviceVersion. The work-order pass skips rows already marked, so after a sale-order pass
 * those rows are left out of it.
 */
using CYVIVO;
using CYVIVO.APS.Kitting.MrpAssignHistoryReports;
using CYVIVO.APS.Kitting.MrpAssignHistoryReports.ViewModels;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using static CYVIVO.APS.Kitting.MrpAssignHistoryReports.MrpHisallAnalysisModel;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
    public partial class CompareMrpReportHandle
    {
        /// <summary>
        /// Looks up the supply rows that match the first analysis row, reading version 1
        /// dictionaries when isPre is true and version 2 otherwise. It writes their totals onto
        /// advice. A null advice returns at once.
        /// </summary>
        protected virtual void SyncProductAdviceInfo(ProductHistoryAdviceModel advice, List<MrpHisallAnalysisModel> analysisList, bool isPre)
        {
            if (advice == null)
                return;

            // analysisList must hold at least one row, because First() throws on an empty list.
            // Only this first row decides the lookup keys.
            var first = analysisList.First();

            Dictionary<string, Dictionary<string, List<MrpHisallAnalysisModel>>> dicItemCtl = null;
            Dictionary<string, List<MrpHisallAnalysisModel>> dicSupplyCtl = null;
            List<MrpHisallAnalysisModel> lstSource = null;

            // The item key is built from the item and its extended property, and the supply key
            // from the demand item and the detail extended property. These are the two inner
            // levels of each source dictionary.
            var itemKey = CreateItemKey(first.ItemId, first.ItemExtProp);
            var supplyKey = CreateItemKey(first.DemandItemId, first.DetailItemExtProp);

            // Header fields are only filled when empty, so values already on the advice are kept.
            if (advice.SaleOrder.IsNullOrEmpty())
            {
                advice.SaleOrder = first.SaleOrderCode;
            }
            if (advice.WoNo.IsNullOrEmpty())
            {
                advice.WoNo = first.WoNo;
            }
            if (advice.ProductOrderCode.IsNullOrEmpty())
            {
                advice.ProductOrderCode = first.ProductOrderCode;
            }

            // The branches are tried in order, and the first match wins. A sale-order demand
            // always uses the sale-order dictionaries. Any other row with a work order uses the
            // work-order dictionaries, even when its demand type is a stock type.
            if (first.DemandSourceType == DemandSourceType.SaleOrder)
            {
                var dicSource = isPre ? DicSoSource1 : DicSoSource2;
                if (dicSource.TryGetValue(first.SaleOrderCode, out dicItemCtl))
                {
                    if (dicItemCtl.TryGetValue(itemKey, out dicSupplyCtl))
                    {
                        dicSupplyCtl.TryGetValue(supplyKey, out lstSource);
                    }
                }
            }
            else if (first.WoNo.IsNotEmpty())
            {
                var dicSource = isPre ? DicWoSource1 : DicWoSource2;
                if (dicSource.TryGetValue(first.WoNo, out dicItemCtl))
                {
                    if (dicItemCtl.TryGetValue(itemKey, out dicSupplyCtl))
                    {
                        dicSupplyCtl.TryGetValue(supplyKey, out lstSource);
                    }
                }
            }
            else if (first.ProductOrderCode.IsNotEmpty())
            {
                var dicSource = isPre ? DicPoSource1 : DicPoSource2;
                if (dicSource.TryGetValue(first.ProductOrderCode, out dicItemCtl))
                {
                    if (dicItemCtl.TryGetValue(itemKey, out dicSupplyCtl))
                    {
                        dicSupplyCtl.TryGetValue(supplyKey, out lstSource);
                    }
                }
            }
            else if (first.DemandSourceType == DemandSourceType.MinStock || first.DemandSourceType == DemandSourceType.StockPlan)
            {
                // Stock demands have no order number. Their dictionaries are keyed by item key,
                // then supply key, then the exact require date of the first row.
                var dicSource = isPre ? DicStockSource1 : DicStockSource2;
                Dictionary<string, Dictionary<DateTime, List<MrpHisallAnalysisModel>>> dicItemDemandDateCtl = null;
                Dictionary<DateTime, List<MrpHisallAnalysisModel>> dicdemandDateCtl = null;
                if (dicSource.TryGetValue(itemKey, out dicItemDemandDateCtl))
                {
                    dicItemDemandDateCtl.TryGetValue(supplyKey, out dicdemandDateCtl);
                    if (dicdemandDateCtl != null)
                    {
                        dicdemandDateCtl.TryGetValue(first.RequireDate, out lstSource);
                    }
                }
            }

            // When no branch finds rows, lstSource stays null and the advice quantities are left
            // as they were.
            if (lstSource != null)
            {
                // Rows with no supply source type are skipped. For example, two matching stock
                // rows with quantities 10 and 5 give a StockAssignQty of 15.
                var listOrg = lstSource.Where(p => p.SupplySourceType.HasValue && _StockTypes.Contains(p.SupplySourceType.Value)).ToList();
                // The sum is only assigned when matching rows exist, so an earlier value is not
                // replaced by zero.
                if (listOrg.Any())
                {
                    advice.StockAssignQty = listOrg.Sum(p => p.SupplyDemandQty);
                }
                // Rows whose supply source type is in _InProcessTypes are summed into
                // InProcessAssignQty under the same rules as the stock rows.
                var listupsOrg = lstSource.Where(p => p.SupplySourceType.HasValue && _InProcessTypes.Contains(p.SupplySourceType.Value)).ToList();
                if (listupsOrg.Any())
                {
                    advice.InProcessAssignQty = listupsOrg.Sum(p => p.SupplyDemandQty);
                }
            }
        }

        /// <summary>
        /// 比较销售订单成品需求的建议
        /// </summary>
        protected virtual void CompareSoProductAdvice()
        {
            // Builds sale order to item key to advice list for version 1 sale-order demands.
            // dicSource2 does the same for version 2.
            var dicSource1 = ProductAdviceList1.Where(p => p.DemandSourceType == DemandSourceType.SaleOrder)
                                           .GroupBy(p => p.SaleOrder)
                                           .ToDictionary(p => p.Key,
                                                         p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp))
                                                               .ToDictionary(a => a.Key, a => a.ToList()));

            var dicSource2 = ProductAdviceList2.Where(p => p.DemandSourceType == DemandSourceType.SaleOrder)
                                           .GroupBy(p => p.SaleOrder)
                                           .ToDictionary(p => p.Key,
                                                         p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp))
                                                               .ToDictionary(a => a.Key, a => a.ToList()));

            Dictionary<string, List<ProductHistoryAdviceModel>> dicItems = null;
            List<ProductHistoryAdviceModel> lstitems = null;
            // Only groups whose sale order and item key exist in both versions are paired.
            // Unmatched groups keep IsCompared false for later passes.
            foreach (var dicorder in dicSource1)
            {
                foreach (var dicItem in dicorder.Value)
                {
                    var lstPreItems = dicItem.Value.ToList();

                    if (dicSource2.TryGetValue(dicorder.Key, out dicItems) && dicItems.TryGetValue(dicItem.Key, out lstitems))
                    {
                        // Marks both sides as compared before CreatePoAdviceVersion runs, so the
                        // work-order pass can filter them out.
                        lstitems.ForEach(p => p.IsCompared = true);
                        lstPreItems.ForEach(p => p.IsCompared = true);
                        CreatePoAdviceVersion(lstPreItems, lstitems, false);
                    }

                }
            }
        }

        /// <summary>
        /// 比较工单成品需求的建议
        /// </summary>
        protected virtual void CompareWoProductAdvice()
        {
            // Unlike the sale-order pass, this filters on WoNo rather than demand type and drops
            // rows already marked. A sale-order row that has a work order is therefore only paired
            // here if the sale-order pass did not match it.
            var dicSource1 = ProductAdviceList1.Where(p => p.WoNo.IsNotEmpty() && !p.IsCompared)
                                          .GroupBy(p => p.WoNo)
                                          .ToDictionary(p => p.Key,
                                                        p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp))
                                                              .ToDictionary(a => a.Key, a => a.ToList()));

            var dicSource2 = ProductAdviceList2.Where(p => p.WoNo.IsNotEmpty() && !p.IsCompared)
                                           .GroupBy(p => p.WoNo)
                                           .ToDictionary(p => p.Key,
                                                         p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp))
                                                               .ToDictionary(a => a.Key, a => a.ToList()));

            Dictionary<string, List<ProductHistoryAdviceModel>> dicItems = null;
            List<ProductHistoryAdviceModel> lstitems = null;
            foreach (var dicorder in dicSource1)
            {
                foreach (var dicItem in dicorder.Value)
                {
                    var lstPreItems = dicItem.Value.ToList();
                    // The work-order groups are paired by the same rule as the sale-order groups:
                    // both versions must hold the same work order and item key.
                    if (dicSource2.TryGetValue(dicorder.Key, out dicItems) && dicItems.TryGetValue(dicItem.Key, out lstitems))
                    {
                        lstitems.ForEach(p => p.IsCompared = true);
                        lstPreItems.ForEach(p => p.IsCompared = true);
                        // Each matched pair goes to CreatePoAdviceVersion with the same false flag
                        // as the sale-order pass.
                        CreatePoAdviceVersion(lstPreItems, lstitems, false);
                    }
                }
            }
        }
    }
}
