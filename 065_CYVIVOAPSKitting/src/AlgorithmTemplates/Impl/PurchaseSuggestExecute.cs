/*
 * Turns the remaining quantity of purchased demand details into new purchase-advice supplies and
 * links each supply to the demands it covers. ExecuteData stores the MrpTemplate, checks the
 * project's PurchaseReplenish switch, and routes each assignable detail by its item's batch
 * setting. Items with no setting or a OneVsOne setting get one supply per detail, UnReplenish
 * items are skipped, and any other type groups the item's details into date windows and splits
 * each window's total into batch-sized supplies. Every helper reads KittingManager, so ExecuteData
 * must set it before any of them runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Kitting.ItemBatchSettings;
using CYVIVO.APS.Kitting.ItemBatchSettings.Models;
using CYVIVO.Items;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Impl
{
    /// <summary>
    /// 采购执行算法
    /// </summary>
    [Serializable]
    [MonitorPoint("采购建议补充", "对需求物料剩余的需求量进行采购补充", InterfaceType.Executing, KittingProjectType.ShortKiiting | KittingProjectType.LongKitting)]
    public class PurchaseSuggestExecute : IMrpExecute
    {
        /// <summary>
        /// Both properties are virtual so a derived executor can reuse this flow with another
        /// assign-mode flag and supply type; the lead-time shift in CreateReplenishSupplyInfo
        /// applies only while SupplyType is PurchaseAdvice.
        /// </summary>
        protected virtual AssignMode CurrAssignMode => AssignMode.PurchaseSuggestProcess;
        protected virtual SupplySourceType SupplyType => SupplySourceType.PurchaseAdvice;

        /// <summary>
        /// Set only by ExecuteData; the pools, id generator, item lookup and batch settings used by
        /// every other method are all reached through it.
        /// </summary>
        protected MrpTemplate KittingManager { get; set; }
        protected BatchSettingConfigValue BatchSettingConfig => KittingManager.BatchSettingConfig;

        public Dictionary<double, ItemBatchSettingInfo> DicBatchSettingInfo => KittingManager.DicBatchSettingInfo;
        public virtual void ExecuteData(List<DemandDetailInfo> demandDetailList, Dictionary<double, List<SupplyInfo>> dicSupply, MrpTemplate kittingManager)
        {
            KittingManager = kittingManager;
            if (!KittingManager.MrpAssignProject.PurchaseReplenish)
            {
                return;
            }
            // Grouping once lets the batch path take all details of an item at once, not just the
            // current one.
            var dicDemandDetail = demandDetailList.GroupBy(p => p.ItemId).ToDictionary(p => p.Key, p => p.ToList());
            foreach (var demandDetail in demandDetailList)
            {
                if (!CanAssign(demandDetail))
                {
                    continue;
                }
                var itemId = demandDetail.ItemId;
                if (DicBatchSettingInfo.TryGetValue(itemId, out var pItemSettingInfo))
                {
                    if (pItemSettingInfo.ReplenishType == ReplenishType.UnReplenish)
                    {
                        continue;
                    }
                    if (pItemSettingInfo.ReplenishType == ReplenishType.OneVsOne)
                    {
                        OneVsOneReplenish(demandDetail);
                    }
                    else
                    {
                        // OrderBy plus ToList builds a fresh list, so the RemoveAll calls inside
                        // BatchReplenish leave this dictionary and demandDetailList untouched. The
                        // same full list is passed again for later details of the item, and
                        // BatchReplenish re-checks CanAssign, so details with no RemainQty left
                        // are set aside rather than batched twice.
                        List<DemandDetailInfo> demandDetails = (dicDemandDetail[itemId].OrderBy(p => p.RequireStartDate)).ToList();
                        BatchReplenish(pItemSettingInfo, demandDetails);
                    }
                }
                else
                {
                    OneVsOneReplenish(demandDetail);
                }
            }
        }
        /// <summary>
        /// 判断是否可以补充
        /// </summary>
        protected virtual bool CanAssign(DemandDetailInfo demandDetail)
        {
            // Only an exactly zero RemainQty counts as nothing left; any other value passes as
            // long as the item is bought rather than made.
            if (demandDetail.RemainQty == 0 || demandDetail.ItemSourceType != ItemSourceType.Purchase)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 一对一补充策略
        /// </summary>
        protected virtual void OneVsOneReplenish(DemandDetailInfo demandDetail)
        {
            // Repeats the ExecuteData test so the method stays guarded when reached directly or
            // through an override.
            if (!CanAssign(demandDetail))
            {
                return;
            }
            var demand = KittingManager.DemandPool.GetDemandInfo(demandDetail.GetDemandKey());
            AssignItemToSupplyInfo(demand, demandDetail);
        }
        protected virtual void AssignItemToSupplyInfo(DemandInfo demand, DemandDetailInfo demandDetail)
        {
            var remainQty = demandDetail.RemainQty;
            if (remainQty == 0)
            {
                return;
            }
            // The supply is dated at the parent DemandInfo's RequireStartDate, not the detail's,
            // and covers the whole remainder; CreateSupplyInfo already sets its AssignQty to that
            // amount, so this one detail uses it fully.
            var supplyInfo = CreateReplenishSupplyInfo(demandDetail, demand.RequireStartDate, remainQty);
            demandDetail.AssignQty += remainQty;
            demandDetail.AssignMode |= CurrAssignMode;
            demandDetail.AssignMarking = true;
            KittingManager.SupplyPool.AddSupplyInfo(supplyInfo);
            KittingManager.SupplyDemandPool.AddSupplyDemandRelation(demand, demandDetail, supplyInfo, remainQty, remainQty, CurrAssignMode);
        }
        /// <summary>
        /// 批量补充策略
        /// </summary>
        protected virtual void BatchReplenish(ItemBatchSettingInfo itemSettingInfo, List<DemandDetailInfo> demandDetails)
        {
            // With no config the window is zero days, so only details on the same calendar day as
            // the window's first detail are merged.
            int mergeDay = 0;
            if (BatchSettingConfig != null)
            {
                mergeDay = BatchSettingConfig.MergeDay;
            }
            while (demandDetails.IsNotEmpty())
            {
                var unAssign = new List<DemandDetailInfo>();
                // Window end is the first remaining detail's day plus MergeDay; with MergeDay 3
                // and details on days 1, 2 and 5, the window ends on day 4, so days 1 and 2 form
                // one batch and day 5 opens the next pass.
                var disitincertDate = demandDetails.First().RequireStartDate.Date.AddDays(mergeDay);
                var batchDetail = new List<DemandDetailInfo>();
                foreach (var demandDetail in demandDetails)
                {
                    if (!CanAssign(demandDetail))
                    {
                        unAssign.Add(demandDetail);
                        continue;
                    }
                    var requireDate = demandDetail.RequireStartDate;
                    // The list is sorted by RequireStartDate, so the first assignable detail past
                    // the window ends the scan; unassignable details beyond that point are handled
                    // in a later pass.
                    if (requireDate.Date > disitincertDate)
                    {
                        break;
                    }
                    batchDetail.Add(demandDetail);
                }
                AssignBatchItemToSupplyInfo(itemSettingInfo, batchDetail);
                // Because the window starts at the first element's own day, that element is always
                // batched or set aside when MergeDay is zero or more, so each pass shrinks the
                // list and the loop ends.
                demandDetails.RemoveAll(p => batchDetail.Contains(p));
                if (unAssign.Any())
                {
                    demandDetails.RemoveAll(p => unAssign.Contains(p));
                }
            }
        }
        protected virtual void AssignBatchItemToSupplyInfo(ItemBatchSettingInfo itemSettingInfo, List<DemandDetailInfo> demandDetails)
        {
            if (demandDetails.IsNullOrEmpty())
                return;
            var requireQty = demandDetails.Sum(p => p.RemainQty);
            if (requireQty == 0)
            {
                return;
            }
            // The sum of the batch quantities can exceed the summed remainder when a minimum batch
            // size rounds it up.
            var requireQtyList = CreateBatchRequireQty(itemSettingInfo, requireQty);
            var demandDetail = demandDetails.First();
            var supplyInfoList = new List<SupplyInfo>();
            for (var i = 0; i < requireQtyList.Count; i++)
            {
                // All supplies of the batch share the earliest detail's date, because the list
                // arrives sorted and the first detail opened the window.
                var supplyInfo = CreateReplenishSupplyInfo(demandDetail, demandDetail.RequireStartDate, requireQtyList[i]);
                KittingManager.SupplyPool.AddSupplyInfo(supplyInfo);
                //先等于0，具体分配有分配需求确定
                supplyInfo.AssignQty = 0;
                supplyInfoList.Add(supplyInfo);
            }
            foreach (var detail in demandDetails)
            {
                var demand = KittingManager.DemandPool.GetDemandInfo(detail.GetDemandKey());
                // i is never advanced: an exhausted supply is removed so the next one slides into
                // slot i, while a supply that keeps quantity was capped only by the detail's
                // remainder, which takes the break. If the list runs out first, later details keep
                // their remainder.
                for (var i = 0; i < supplyInfoList.Count;)
                {
                    var supplyInfo = supplyInfoList[i];
                    // Takes the smaller of the detail's remainder and the supply's free quantity;
                    // with supplies of 100 and 120 and details needing 80 and 140, the first
                    // detail takes 80, the second takes the last 20 of the first supply and then
                    // 120 of the second.
                    var assignQty = detail.RemainQty;
                    if (supplyInfo.RemainSupplyQty < assignQty) assignQty = supplyInfo.RemainSupplyQty;
                    supplyInfo.AssignQty += assignQty;
                    detail.AssignQty += assignQty;
                    detail.AssignMode |= CurrAssignMode;
                    detail.AssignMarking = true;
                    KittingManager.SupplyDemandPool.AddSupplyDemandRelation(demand, detail, supplyInfo, assignQty, assignQty, CurrAssignMode);

                    if (supplyInfo.RemainSupplyQty <= decimal.Zero) supplyInfoList.RemoveAt(i);
                    if (detail.RemainQty <= 0)
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 根据需求量批量设置生成供应
        /// </summary>
        protected List<decimal> CreateBatchRequireQty(ItemBatchSettingInfo itemSettingInfo, decimal requireQty)
        {
            var requireQtyList = new List<decimal>();
            // A positive minimum lifts a small need to one minimum batch, e.g. minimum 50 and need
            // 30 gives a single supply of 50.
            if (itemSettingInfo.MinPurchaseBatch > 0 && requireQty < itemSettingInfo.MinPurchaseBatch)
            {
                requireQtyList.Add(itemSettingInfo.MinPurchaseBatch);
            }
            else if (itemSettingInfo.MaxPurchaseBatch > 0 && requireQty > itemSettingInfo.MaxPurchaseBatch)
            {
                // Number of full maximum-size batches, truncated toward zero.
                var requireCount = (int)(requireQty / itemSettingInfo.MaxPurchaseBatch);
                if (BatchSettingConfig?.Belong == MantissaBelong.Append)
                {
                    // Append mode opens an extra batch only for a nonzero remainder of at least
                    // the minimum; otherwise the remainder is folded into the last batch. With
                    // maximum 100 and minimum 30, a need of 250 gives 100, 100, 50 and a need of
                    // 220 gives 100, 120.
                    if (requireQty % itemSettingInfo.MaxPurchaseBatch != 0 && requireQty % itemSettingInfo.MaxPurchaseBatch >= itemSettingInfo.MinPurchaseBatch)
                    {
                        requireCount++;
                    }
                    for (var i = 1; i <= requireCount; i++)
                    {
                        if (i < requireCount)
                        {

                            requireQtyList.Add(itemSettingInfo.MaxPurchaseBatch);
                        }
                        else
                        {
                            requireQtyList.Add(requireQty - itemSettingInfo.MaxPurchaseBatch * (i - 1));
                        }
                    }
                }
                else
                {
                    // Any nonzero remainder gets its own batch, raised to the minimum when that
                    // minimum is not above the maximum; with maximum 100 and minimum 30, a need of
                    // 220 gives 100, 100, 30.
                    if (requireQty % itemSettingInfo.MaxPurchaseBatch != 0)
                    {
                        requireCount++;
                    }
                    for (var i = 1; i <= requireCount; i++)
                    {
                        if (i < requireCount)
                        {

                            requireQtyList.Add(itemSettingInfo.MaxPurchaseBatch);
                        }
                        else
                        {
                            var mantissaQty = requireQty - itemSettingInfo.MaxPurchaseBatch * (i - 1);
                            if (mantissaQty < itemSettingInfo.MinPurchaseBatch && itemSettingInfo.MinPurchaseBatch <= itemSettingInfo.MaxPurchaseBatch)
                            {
                                mantissaQty = itemSettingInfo.MinPurchaseBatch;
                            }
                            requireQtyList.Add(mantissaQty);
                        }
                    }
                }
            }
            else
            {
                // Needs within the limits, or items with no positive maximum, are bought as one
                // supply of the exact need.
                requireQtyList.Add(requireQty);
            }
            return requireQtyList;
        }
        /// <summary>
        /// 创建追溯供应信息，
        /// </summary>
        protected virtual SupplyInfo CreateReplenishSupplyInfo(DemandDetailInfo demandDetail, DateTime requireStartDate, decimal requireQty)
        {
            var supplyInfo = CreateSupplyInfo(demandDetail, requireStartDate, requireQty);
            if (supplyInfo.SupplyType == SupplySourceType.PurchaseAdvice)
            {
                if (KittingManager.DicItemInfo.TryGetValue(supplyInfo.ItemId, out var itemInfo))
                {
                    // A missing lead time counts as zero days.
                    var allowDay = itemInfo.PurchaseLeadTime ?? 0;
                    // If ordering today cannot arrive by the supply date, the date moves to today
                    // plus the lead time; with a 5-day lead time and a need 3 days out, the supply
                    // is dated 5 days from today.
                    if (supplyInfo.SupplyDate.AddDays(-1 * allowDay) < DateTime.Now.Date)
                    {
                        supplyInfo.SupplyDate = DateTime.Now.Date.AddDays(allowDay);
                    }
                }
            }
            return supplyInfo;
        }

        /// <summary>
        /// 创建供应信息。
        /// </summary>
        protected virtual SupplyInfo CreateSupplyInfo(DemandDetailInfo demandDetail, DateTime requireStartDate, decimal requireQty)
        {
            // AvailableQty and AssignQty both start at the full quantity, so one-to-one supplies
            // count as fully used on creation and the batch path resets AssignQty itself; every
            // supply gets a new id and a fixed priority of 100.
            var supplyInfo = new SupplyInfo(true)
            {
                SupplyId = KittingManager.GenerateIdHelper.GetNewId<MrpAssignSupply>(),
                SupplyType = SupplyType,
                ItemId = demandDetail.ItemId,
                ItemCode = demandDetail.ItemCode,
                ItemName = demandDetail.ItemName,
                SupplyDate = requireStartDate,
                AvailableQty = requireQty,
                Priority = 100,
                AssignQty = requireQty,
                ItemExtProp = demandDetail.ItemExtProp,
                ItemExtPropName = demandDetail.ItemExtPropName
            };
            // The supply gets its own list filled with each property's Copy() result, so it never
            // shares the demand detail's list object.
            foreach (var pProperty in demandDetail.PropertyInfoList)
            {
                var newProperty = pProperty.Copy();
                supplyInfo.PropertyInfoList.Add(newProperty);
            }
            return supplyInfo;
        }
    }
}
