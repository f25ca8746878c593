/*
 * Pairs purchase advice rows from two MRP result versions, PurchaseAdviceList1 and
 * PurchaseAdviceList2, and hands each matched pair of groups to CreatePurchaseAdviceVersion. The
 * stock comparison keys rows on item plus extended property and then proposed arrival date,
 * limited to minimum-stock and stock-plan demand. The order comparison keys rows on a non-empty
 * sales order and then item. Both skip rows already flagged IsCompared and flag the rows they
 * match, so whichever method runs first claims the rows both filters accept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.MrpAssignHistoryReports;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.MrpAssignHistoryReports.ViewModels;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
    /// <summary>
    /// 比较MRP运算报表处理
    /// </summary>
    public partial class CompareMrpReportHandle
    {
        /// <summary>
        /// 库存补货建议比较
        /// </summary>
        protected virtual void CompareStockPurchaseAdvice()
        {
            #region 比较库存补货建议
            //库存补货建议的需求类型
            List<DemandSourceType> demandTypes = new List<DemandSourceType>() { DemandSourceType.MinStock, DemandSourceType.StockPlan };

            //第一版采购数据
            var purchaseAdviceList1Group = PurchaseAdviceList1.Where(p => demandTypes.Contains(p.DemandSourceType) && !p.IsCompared)
                .GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp)).ToDictionary(a => a.Key, b => b.GroupBy(c => c.ProposedArrivalDate).ToDictionary(c => c.Key, c => c.ToList()));

            //第二版采购数据
            var purchaseAdviceList2Group = PurchaseAdviceList2.Where(p => demandTypes.Contains(p.DemandSourceType) && !p.IsCompared)
                .GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp)).ToDictionary(a => a.Key, b => b.GroupBy(c => c.ProposedArrivalDate).ToDictionary(c => c.Key, c => c.ToList()));

            // Groups are built before this loop, so flags set inside it do not change what this
            // call matches. Only version-1 groups drive the search: for example, item A dated D in
            // both versions is paired, while A dated E in version 1 alone is left unflagged.
            foreach (var item in purchaseAdviceList1Group)
            {
                foreach (var proposedArrivalDate in item.Value)
                {
                    var list1 = proposedArrivalDate.Value.ToList();

                    // Both the item key and the exact arrival date must exist in version 2, or the
                    // group is skipped.
                    if (purchaseAdviceList2Group.TryGetValue(item.Key, out var purchaseAdvice2) &&
                        purchaseAdvice2.TryGetValue(proposedArrivalDate.Key, out var list2))
                    {
                        // Flagging both sides keeps these rows out of any later comparison that
                        // filters on IsCompared.
                        list2.ForEach(p => p.IsCompared = true);
                        list1.ForEach(p => p.IsCompared = true);
                       
                        CreatePurchaseAdviceVersion(list1, list2, false);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 订单采购建议比较
        /// </summary>
        protected virtual void CompareProPurchaseAdvice()
        {
            #region  生产补货建议
            //第一版采购数据
            var purchaseAdviceList1Group = PurchaseAdviceList1.Where(p => !p.IsCompared && p.SaleOrder.IsNotEmpty()).GroupBy(p => p.SaleOrder)
                .ToDictionary(p => p.Key, p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp)).ToDictionary(a => a.Key, a => a.ToList()));

            //第二版采购数据
            var purchaseAdviceList2Group = PurchaseAdviceList2.Where(p => !p.IsCompared && p.SaleOrder.IsNotEmpty()).GroupBy(p => p.SaleOrder)
                .ToDictionary(p => p.Key, p => p.GroupBy(a => CreateItemKey(a.ItemId, a.ItemExtProp)).ToDictionary(a => a.Key, a => a.ToList()));

            foreach (var item in purchaseAdviceList1Group)
            {
                foreach (var a in item.Value)
                {
                    var list1 = a.Value.ToList();
                    // Matching needs the same sales order and the same item key in both versions.
                    if (purchaseAdviceList2Group.TryGetValue(item.Key, out var purchaseAdvice2) && purchaseAdvice2.TryGetValue(a.Key, out var list2))
                    {
                        list2.ForEach(p => p.IsCompared = true);
                        list1.ForEach(p => p.IsCompared = true);

                        CreatePurchaseAdviceVersion(list1, list2, false);
                    }
                }
            }
            #endregion
        }
    }
}
