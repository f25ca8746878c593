/*
 * Builds version-comparison detail rows for MRP demand analysis and compares product advice
 * between two MRP versions. CompareNewAnalysis groups the rows of each source list that are not
 * flagged IsCompared by demand key, and passes each group to CreateSOAnalysisVersion with no
 * counterpart. A group from the first list becomes a Close row, and one from the second becomes a
 * New row. When CreateSOAnalysisVersion is given a second list, it merges every field through
 * GenerateChangeString and marks the row Change or NoChange; either way the detail is appended to
 * MrpVersionCompareDetailList. CompareProductAdvice first links each version's advice records to
 * their executed source rows, then runs six comparisons in a fixed sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.MrpAssignHistoryReports;
using CYVIVO.APS.Kitting.MrpAssignHistoryReports.ViewModels;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Core;
using CYVIVO.Resources;

using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.Common.Resources;
using CYVIVO.APS.Kitting.MrpVersionCompares.ViewModels;
using CYVIVO.APS.Common.Tools;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
    public partial class CompareMrpReportHandle
    {
        #region compare new
        /// <summary>
        /// 执行比较
        /// </summary>
        protected virtual void CompareNewAnalysis()
        {
            // Only rows not yet flagged IsCompared are taken, and each resulting group is handled
            // as having no counterpart in the other list.
            var prevSources = SourceList1.Where(p => !p.IsCompared).ToList();
            //需求比较
            var dic1 = prevSources.GroupBy(p => new { p.SaleOrderCode, p.ProductOrderCode, p.WoNo, p.DemandSourceType, p.RequireDate, p.DemandItemId, p.DetailItemExtProp })
                .ToDictionary(p => p.Key, p => p.ToList());
            foreach (var item in dic1)
            {
                // GroupBy never yields an empty group, so the callee's supplyDemands1[0] always
                // has an element.
                var supplyDemands1 = item.Value.ToList();
                // Passing null sends the group into the one-sided branch, and isReverse false
                // places this version's values before ChangeKey.
                CreateSOAnalysisVersion(supplyDemands1, null, false);
            }
            //新加的需求
            var comparedSources = SourceList2.Where(p => !p.IsCompared).ToList();
            var dic2 = comparedSources.GroupBy(p => new { p.SaleOrderCode, p.ProductOrderCode, p.WoNo, p.DemandSourceType, p.RequireDate, p.DemandItemId, p.DetailItemExtProp })
                .ToDictionary(p => p.Key, p => p.ToList());
            foreach (var item in dic2)
            {
                var supplyDemands1 = item.Value.ToList();
                // isReverse true mirrors the layout, so the placeholder comes first and the value
                // second, and the row is marked New.
                CreateSOAnalysisVersion(supplyDemands1, null, true);
            }
        }

        /// <summary>
        /// Builds one MrpVersionCompareDetail for a demand group; supplyDemands2 is the matching
        /// group from the other version, or null when there is none.
        /// </summary>
        protected virtual void CreateSOAnalysisVersion(List<MrpHisallAnalysisModel> supplyDemands1, List<MrpHisallAnalysisModel> supplyDemands2, bool isReverse = false)
        {
            // Identity fields are copied from the first row only, so the caller must pass a
            // non-empty list.
            var first = supplyDemands1[0];

            var detailModel = new MrpVersionCompareDetail();
            detailModel.Id = GenerateIdHelper.GetNewId<MrpVersionCompareDetail>();
            detailModel.MrpVersionCompareId = NewVersionCompare.Id;
            detailModel.SaleOrder = first.SaleOrderCode;
            detailModel.ProductOrderCode = first.ProductOrderCode;
            detailModel.ProcessOrderCode = first.ProcessOrderCode;
            detailModel.PlanCode = first.PlanCode;
            detailModel.WoNo = first.WoNo;
            detailModel.ItemId = first.ItemId;
            detailModel.ItemExtProp = first.ItemExtProp;
            detailModel.ItemExtPropName = first.ItemExtPropName;
            detailModel.DemandItemId = first.DemandItemId;
            detailModel.DemandItemExtProp = first.DetailItemExtProp;
            detailModel.DemandItemExtPropName = first.DetailItemExtPropName;
            detailModel.UnitQty = first.UnitQty;

            // Distinct SupplyItemId values are mapped to item codes and joined with commas; ids
            // missing from DicItemInfo are dropped, so ids A, A, B with only A known give just A's
            // code.
            var supplyItem1 = string.Join(",", supplyDemands1.Select(p => p.SupplyItemId).Distinct().Where(p => DicItemInfo.ContainsKey(p)).Select(p => DicItemInfo[p].ItemCode));
            // Version-1 quantities are computed here for each category set because both branches
            // below need them.
            var stockQty1 = GetAssignQty(supplyDemands1, _StockTypes).ToString();
            var wayQty1 = GetAssignQty(supplyDemands1, _OnWayTypes).ToString();
            var processQty1 = GetAssignQty(supplyDemands1, _InProcessTypes).ToString();

            // A non-empty second list means the demand exists in both versions, and each field is
            // merged through GenerateChangeString, whose out flag is folded into isChange.
            if (supplyDemands2.IsNotEmpty())
            {
                var isChange = false;
                bool change;
                var first2 = supplyDemands2[0];
                // When neither side has an ExecuteNo of 1 or more, this early return skips the
                // final Add, so no detail is produced.
                if (first.ExecuteNo < 1 && first2.ExecuteNo < 1)
                {
                    return;
                }
                detailModel.ProductOrderCode = GenerateChangeString(first.ProductOrderCode, first2.ProductOrderCode, out change);
                detailModel.OrderQty = GenerateChangeString(first.DemandQty.ToString(), first2.DemandQty.ToString(), out change);
                // isChange is sticky: once any field reports a difference it stays true, the same
                // as isChange |= change.
                isChange = change ? change : isChange;
                var requireDelivery1 = first.RequireDelivery.ToLongFormat2();
                var requireDelivery2 = first2.RequireDelivery.ToLongFormat2();
                detailModel.RequireDelivery = GenerateChangeString(requireDelivery1, requireDelivery2, out change);
                isChange = change ? change : isChange;
                var requireDate1 = first.RequireDate.ToLongFormat2();
                var requireDate2 = first2.RequireDate.ToLongFormat2();
                detailModel.RequireDate = GenerateChangeString(requireDate1, requireDate2, out change);
                isChange = change ? change : isChange;
                detailModel.DemandQty = GenerateChangeString(first.DetailDemandQty.ToString(), first2.DetailDemandQty.ToString(), out change);
                isChange = change ? change : isChange;

                // A side reads 固定 only when every row in its group is fixed; one unfixed row makes
                // it 不固定.
                var demandFixed1 = supplyDemands1.All(p => p.Fixed) ? "固定" : "不固定";
                var demandFixed2 = supplyDemands2.All(p => p.Fixed) ? "固定" : "不固定";
                detailModel.Fixed = GenerateChangeString(demandFixed1, demandFixed2, out change);
                isChange = change ? change : isChange;

                // The smallest ExecuteNo in the group represents it, so rows with 3, 1 and 2 show
                // 1.
                var executeNo1 = supplyDemands1.Min(p => p.ExecuteNo).ToString();
                var executeNo2 = supplyDemands2.Min(p => p.ExecuteNo).ToString();
                detailModel.ExecuteNo = GenerateChangeString(executeNo1, executeNo2, out change);
                isChange = change ? change : isChange;


                // Kitting state, kitting quantity and expected date come from the first row of
                // each side and are not aggregated over the group.
                var kittingState1 = first.KittingState.ToLabel();
                var kittingState2 = first2.KittingState.ToLabel();
                detailModel.KittingState = GenerateChangeString(kittingState1, kittingState2, out change);
                isChange = change ? change : isChange;
                detailModel.KittingQty = GenerateChangeString(first.KittingQty.ToString(), first2.KittingQty.ToString(), out change);
                isChange = change ? change : isChange;
                var expectDate1 = first.ExpectKittingDate.ToLongFormat2();
                var expectDate2 = first2.ExpectKittingDate.ToLongFormat2();
                detailModel.ExpectKittingDate = GenerateChangeString(expectDate1, expectDate2, out change);
                isChange = change ? change : isChange;

                // Version-2 quantities use the same category sets as version 1, so each pair
                // compares like with like.
                var stockQty2 = GetAssignQty(supplyDemands2, _StockTypes).ToString();
                detailModel.StockAssignQty = GenerateChangeString(stockQty1, stockQty2, out change);
                isChange = change ? change : isChange;
                var wayQty2 = GetAssignQty(supplyDemands2, _OnWayTypes).ToString();
                detailModel.OnWayAssignQty = GenerateChangeString(wayQty1, wayQty2, out change);
                isChange = change ? change : isChange;
                var processQty2 = GetAssignQty(supplyDemands2, _InProcessTypes).ToString();
                detailModel.InProcessAssignQty = GenerateChangeString(processQty1, processQty2, out change);
                isChange = change ? change : isChange;

                var supplyItem2 = string.Join(",", supplyDemands2.Select(p => p.SupplyItemId).Distinct().Where(p => DicItemInfo.ContainsKey(p)).Select(p => DicItemInfo[p].ItemCode));
                detailModel.SupplyItem = GenerateChangeString(supplyItem1, supplyItem2, out change);
                isChange = change ? change : isChange;

                detailModel.CompareType = isChange ? CompareType.Change : CompareType.NoChange;
            }
            else
            {
                // A one-sided group is dropped when its first row has ExecuteNo below 1; this test
                // looks at the first row, not at the group minimum used for display.
                if (first.ExecuteNo < 1)
                {
                    return;
                }
                // Each field becomes a three-part list of this side's value, ChangeKey and a
                // placeholder (0 for quantities, "" for text); for example, DemandQty 5 gives "5",
                // ChangeKey, "0".
                var orderQty = new List<object> { first.DemandQty, ChangeKey, 0 };
                var requireDelivery = new List<object> { first.RequireDelivery.ToLongFormat2(), ChangeKey, "" };
                var requireDate = new List<object> { first.RequireDate.ToLongFormat2(), ChangeKey, "" };
                var demandQty = new List<object> { first.DetailDemandQty, ChangeKey, 0 };
                var fixedStr = new List<object> { supplyDemands1.All(p => p.Fixed) ? "固定" : "不固定", ChangeKey, "" };
                var executeNo = new List<object> { supplyDemands1.Min(p => p.ExecuteNo), ChangeKey, "" };
                var kittingState = new List<object> { first.KittingState.ToLabel(), ChangeKey, "" };
                var kittingQty = new List<object> { first.KittingQty, ChangeKey, 0 };
                var expectKittingDate = new List<object> { first.ExpectKittingDate.ToLongFormat2(), ChangeKey, "" };
                var stockAssignQty = new List<object> { stockQty1, ChangeKey, 0 };
                var onWayAssignQty = new List<object> { wayQty1, ChangeKey, 0 };
                var inProcessAssignQty = new List<object> { processQty1, ChangeKey, 0 };
                var supplyItem = new List<object> { supplyItem1, ChangeKey, "" };
                // Reversing swaps the value and the placeholder so the value lands on the
                // second-version side; DemandQty 5 then becomes "0", ChangeKey, "5".
                if (isReverse)
                {
                    orderQty.Reverse();
                    requireDelivery.Reverse();
                    requireDate.Reverse();
                    demandQty.Reverse();
                    fixedStr.Reverse();
                    executeNo.Reverse();
                    kittingState.Reverse();
                    kittingQty.Reverse();
                    expectKittingDate.Reverse();
                    stockAssignQty.Reverse();
                    onWayAssignQty.Reverse();
                    inProcessAssignQty.Reverse();
                    supplyItem.Reverse();
                }
                // string.Concat formats each list element with ToString; ProductOrderCode keeps
                // the single value copied earlier rather than a paired string.
                detailModel.OrderQty = string.Concat(orderQty);
                detailModel.RequireDelivery = string.Concat(requireDelivery);
                detailModel.RequireDate = string.Concat(requireDate);
                detailModel.DemandQty = string.Concat(demandQty);
                detailModel.Fixed = string.Concat(fixedStr);
                detailModel.ExecuteNo = string.Concat(executeNo);
                detailModel.KittingState = string.Concat(kittingState);
                detailModel.KittingQty = string.Concat(kittingQty);
                detailModel.ExpectKittingDate = string.Concat(expectKittingDate);
                detailModel.StockAssignQty = string.Concat(stockAssignQty);
                detailModel.OnWayAssignQty = string.Concat(onWayAssignQty);
                detailModel.InProcessAssignQty = string.Concat(inProcessAssignQty);

                // With no counterpart, a group from the second version is New and one from the
                // first is Close.
                detailModel.CompareType = isReverse ? CompareType.New : CompareType.Close;
                detailModel.SupplyItem = string.Concat(supplyItem);
            }
            // Both branches end here, and only the early returns skip adding a detail.
            MrpVersionCompareDetailList.Add(detailModel);
        }

        #endregion compare need

        #region compare product advice
        protected virtual void CompareProductAdvice()
        {
            // Version 1 advice is linked with isPre true and version 2 with false, both before any
            // of the comparisons below run.
            SyncProductAdviceInfos(ProductAdviceList1, SourceList1, true);
            SyncProductAdviceInfos(ProductAdviceList2, SourceList2, false);
            //销售生产计划
            CompareSoProductAdvice();
            //工单
            CompareWoProductAdvice();
            //采购在途
            ComparePoProductAdvice();
            //库存
            CompareStockProductAdvice();
            //在制
            CompareProProductAdvice();
            //新的采购建议
            CompareNewProductAdvice();
        }

        protected virtual void SyncProductAdviceInfos(List<ProductHistoryAdviceModel> advices, List<MrpHisallAnalysisModel> srcList, bool isPre)
        {
            // Advice codes are collected into a set so that filtering the source list is one
            // lookup per row.
            var supplyCodes = new HashSet<string>(advices.Select(p => p.Code).Distinct());
            // Rows are grouped by SupplyOrderCode, and each group keeps only rows with ExecuteNo
            // above 0, sorted ascending; a code whose rows all fail that test still gets a key
            // with an empty list.
            var dic1 = srcList.Where(p => supplyCodes.Contains(p.SupplyOrderCode)).GroupBy(p => p.SupplyOrderCode).ToDictionary(p => p.Key, p => p.ToList().Where(a => a.ExecuteNo > 0).OrderBy(a => a.ExecuteNo).ToList());
            List<MrpHisallAnalysisModel> infos = null;
            foreach (var prd in advices)
            {
                // Advice whose code matches no supply order in the source list is left untouched,
                // and advice records sharing a code each receive the same list instance.
                if (dic1.TryGetValue(prd.Code, out infos))
                {
                    SyncProductAdviceInfo(prd, infos, isPre);
                }
            }
        }
    }
        #endregion compare product advice
}
