/*
 * Adds production-suggestion supplies for whatever quantity the demand details still need after
 * earlier allocation steps, when the project's ProductReplenish flag is on. ExecuteData sends each
 * assignable detail down one of two paths, chosen by its item's batch setting. One path is
 * one-to-one: a single supply for exactly the detail's remaining quantity. The other is batch:
 * sale-order details of the same item and BOM are grouped into date windows, each window's total
 * is split into batch-sized supplies, and those supplies are shared out among the details. Every
 * new supply is added to the manager's SupplyPool, and each allocation is recorded in its
 * SupplyDemandPool.
 */
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Impl;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.ItemBatchSettings.Models;
using CYVIVO.APS.Kitting.ItemBatchSettings;
using CYVIVO.APS.Kitting.KittingProjects;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.APS.Kitting;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Impl
{
    /// <summary>
    /// 生产建议补充（MRP2算法）
    /// </summary>
    [Serializable]
    [MonitorPoint("生产建议补充", "对需求物料剩余的需求量进行生产补充", InterfaceType.Executing, KittingProjectType.ShortKiiting | KittingProjectType.LongKitting)]
    public class ProductSuggestExecute : IMrpExecute
    {
        #region 虚属性

        /// <summary>
        /// Assign mode OR-ed into each detail's AssignMode and passed with every supply–demand
        /// relation; subclasses can override it together with SupplyType.
        /// </summary>
        protected virtual AssignMode CurrAssignMode
        {
            get { return AssignMode.ProductSuggestProcess; }
        }

        /// <summary>
        /// Supply type stamped on each generated supply; ProductBomId is copied onto the supply
        /// only when this is ProductAdvice.
        /// </summary>
        protected virtual SupplySourceType SupplyType
        {
            get { return SupplySourceType.ProductAdvice; }
        }
        #endregion

        /// <summary>
        /// Set at the start of ExecuteData; every other member reads its pools, settings and id
        /// generator through it, so none can run before ExecuteData.
        /// </summary>
        protected MrpTemplate KittingManager { get; set; }

        protected BatchSettingConfigValue BatchSettingConfig
        {
            get { return KittingManager.BatchSettingConfig; }
        }

        public Dictionary<double, ItemBatchSettingInfo> DicBatchSettingInfo
        {
            get
            {
                return KittingManager.DicBatchSettingInfo;
            }
        }

        public virtual void ExecuteData(List<DemandDetailInfo> demandDetailList, Dictionary<double, List<SupplyInfo>> dicSupply, MrpTemplate kittingManager)
        {
            // Must be assigned before the flag check, because the check itself reads the project
            // through this property.
            KittingManager = kittingManager;

            if (!KittingManager.MrpAssignProject.ProductReplenish)
            {
                return;
            }

            // Snapshot taken once before the loop: sale-order details with RemainQty above zero,
            // keyed by ItemId and then by ProductBomId, where a null BOM becomes 0. Batch
            // replenishment takes a whole group from here instead of the single current detail.
            var saleOrderDemandDetail=demandDetailList.Where(p=>p.RemainQty > 0 && 
            p.DemandType == DemandSourceType.SaleOrder).GroupBy(p=>p.ItemId)
            .ToDictionary(p=>p.Key,p=>p.GroupBy(q=>q.ProductBomId.GetValueOrDefault()).ToDictionary(q=>q.Key,q=>q.ToList()));
            foreach (DemandDetailInfo demandDetail in demandDetailList)
            {
                // Skips details whose remaining quantity is zero or whose item is neither procured
                // nor produced.
                if (!CanAssign(demandDetail))
                {
                    continue;
                }
                double itemId = demandDetail.ItemId;
                ItemBatchSettingInfo itemSettingInfo = null;
                if (DicBatchSettingInfo.TryGetValue(itemId, out itemSettingInfo))
                {
                    //不补充
                    if (itemSettingInfo.ReplenishType == ReplenishType.UnReplenish)
                    {
                        continue;
                    }
                    //批量补充
                    else if (itemSettingInfo.ReplenishType == ReplenishType.BatchReplenish)
                    {
                        // Batch rules apply only to sale-order demand; any other demand type for a
                        // batch item falls back to one-to-one replenishment.
                        if (demandDetail.DemandType != DemandSourceType.SaleOrder)
                        {
                            OneVsOneReplenish(demandDetail);
                            continue;
                        }

                        // Takes the detail's whole item/BOM group, sorted by required start date
                        // so that BatchReplenish can build date windows from the front. Each later
                        // sale-order detail of the same group calls this again, and CanAssign
                        // inside BatchReplenish then skips any detail whose RemainQty is already
                        // zero.
                        var itemDemandDetail = saleOrderDemandDetail[itemId][demandDetail.ProductBomId.GetValueOrDefault()].OrderBy(p=>p.RequireStartDate).ToList();
                        BatchReplenish(itemSettingInfo, itemDemandDetail);
                    }
                    //一对一补充
                    else
                    {
                        OneVsOneReplenish(demandDetail);
                    }
                }
                //未设置批量规则 则一对一补充
                else
                {
                    // Items with no batch setting are always replenished one-to-one.
                    OneVsOneReplenish(demandDetail);
                }
            }
        }

        /// <summary>
        /// 能分配
        /// </summary>
        /// <param name="demandDetail"></param>
        /// <returns></returns>
        protected virtual bool CanAssign(DemandDetailInfo demandDetail)
        {
            // A detail qualifies only when its RemainQty is non-zero and its item source type is
            // Procurement or Produce.
            if (demandDetail.RemainQty == 0 || (demandDetail.ItemSourceType != CYVIVO.Items.ItemSourceType.Procurement
                && demandDetail.ItemSourceType != CYVIVO.Items.ItemSourceType.Produce))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 一对一补充
        /// </summary>
        /// <param name="demandDetail"></param>
        protected virtual void OneVsOneReplenish(DemandDetailInfo demandDetail)
        {
            // Checked again because this method is also reached from ExecuteData's fallback
            // branches and can be called by subclasses directly.
            if (!CanAssign(demandDetail))
            {
                return;
            }
            DemandInfo demand = KittingManager.DemandPool.GetDemandInfo(demandDetail.GetDemandKey());
            this.AssignItemToSupplyInfo(demand, demandDetail);
        }

        /// <summary>
        /// 批量补充
        /// </summary>
        /// <param name="itemSettingInfo">物料批量设置</param>
        /// <param name="demandDetails">需求明细列表</param>
        protected virtual void BatchReplenish(ItemBatchSettingInfo itemSettingInfo, List<DemandDetailInfo> demandDetails)
        {
            // A missing BatchSettingConfig gives a zero merge window, so only details required on
            // the same calendar day as the first detail share a batch.
            int mergeDay = 0;
            if (BatchSettingConfig != null)
            {
                mergeDay = BatchSettingConfig.MergeDay;
            }
            while (demandDetails.IsNotEmpty())
            {
                List<DemandDetailInfo> unAssign = new List<DemandDetailInfo>();
                // The window runs from the first remaining detail's date through that date plus
                // mergeDay. With mergeDay 3 and a first detail due on the 1st, details due up to
                // the 4th join the batch, and a detail due on the 5th ends the scan.
                DateTime startDate = demandDetails.First().RequireStartDate.Date;
                DateTime demandDate = startDate.AddDays(mergeDay);
                List<DemandDetailInfo> batchDetail = new List<DemandDetailInfo>();
                foreach (DemandDetailInfo demandDetail in demandDetails)
                {
                    // Details that can no longer be assigned are collected so that they can be
                    // dropped from the list below.
                    if (!CanAssign(demandDetail))
                    {
                        unAssign.Add(demandDetail);
                        continue;
                    }
                    startDate = demandDetail.RequireStartDate;
                    if (startDate.Date > demandDate)
                    {
                        // The list is sorted by date, so the first detail outside the window ends
                        // this pass; it and any later details stay for the next iteration.
                        break;
                    }
                    batchDetail.Add(demandDetail);
                }
                AssignBatchItemToSupplyInfo(itemSettingInfo, batchDetail);
                demandDetails.RemoveAll(p => batchDetail.Contains(p));
                if (unAssign.Any())
                {
                    // Removing both the batched details and the unassignable ones shrinks the list
                    // on every pass, which is what lets the while loop end.
                    demandDetails.RemoveAll(p => unAssign.Contains(p));
                }
            }
        }

        protected virtual void AssignBatchItemToSupplyInfo(ItemBatchSettingInfo itemSettingInfo, List<DemandDetailInfo> demandDetails)
        {
            if (demandDetails.IsNullOrEmpty())
                return;

            // The window's remaining quantities are summed and replenished as one total, then
            // split into batch sizes.
            decimal sumRequireQty = demandDetails.Sum(p => p.RemainQty);
            if (sumRequireQty == 0)
            {
                return;
            }
            List<decimal> BatchRequireQties = CreateBatchRequireQty(itemSettingInfo, sumRequireQty);
            DemandDetailInfo firstDemandDetail = demandDetails.First();
            List<SupplyInfo> supplyInfos = new List<SupplyInfo>();
            for (int i = 0; i < BatchRequireQties.Count; i++)
            {
                // Every batch supply uses the first detail's item data and required start date, so
                // a window's supplies are all dated to its earliest demand.
                SupplyInfo supplyInfo = CreateReplenishSupplyInfo(firstDemandDetail, firstDemandDetail.RequireStartDate, BatchRequireQties[i]);
                KittingManager.SupplyPool.AddSupplyInfo(supplyInfo);
                // CreateReplenishSupplyInfo sets AssignQty to the full quantity; zeroing it here
                // lets the loop below allocate each supply from nothing.
                supplyInfo.AssignQty = 0;
                supplyInfos.Add(supplyInfo);
            }

            foreach (DemandDetailInfo demandDetail in demandDetails)
            {
                DemandInfo demand = KittingManager.DemandPool.GetDemandInfo(demandDetail.GetDemandKey());
                int i = 0;
                // Index i never advances. The head supply is used until its remaining quantity
                // reaches zero and it is removed, or until the detail's remaining quantity reaches
                // zero. Each step assigns the smaller of the two.
                while (i < supplyInfos.Count)
                {
                    SupplyInfo supply = supplyInfos[i];
                    decimal assignQty = demandDetail.RemainQty;
                    if(supply.RemainSupplyQty<assignQty)   assignQty = supply.RemainSupplyQty;
                    supply.AssignQty += assignQty;
                    demandDetail.AssignQty += assignQty;
                    demandDetail.AssignMode = demandDetail.AssignMode | CurrAssignMode;
                    demandDetail.AssignMarking = true;
                    KittingManager.SupplyDemandPool.AddSupplyDemandRelation(demand, demandDetail, supply, assignQty, assignQty, CurrAssignMode, isCalculate: false);
                    if (supply.RemainSupplyQty <= 0)
                        supplyInfos.RemoveAt(i);
                    if (demandDetail.RemainQty <= 0)
                    {
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// 按批量划分数量
        /// </summary>
        /// <param name="itemSettingInfo"></param>
        /// <param name="requireQty"></param>
        /// <returns></returns>
        protected List<decimal> CreateBatchRequireQty(ItemBatchSettingInfo itemSettingInfo, decimal requireQty)
        {
            List<decimal> result = new List<decimal>();
            // Splits a total into batch quantities. With Min 10 and Max 100: a total of 5 gives
            // [10], a total of 80 gives [80], and a total of 250 gives [100, 100, 50]. A Min or
            // Max of zero turns that limit off.
            if (itemSettingInfo.MinProductBatch > 0 && requireQty < itemSettingInfo.MinProductBatch)
            {
                result.Add(itemSettingInfo.MinProductBatch);
            }
            else if (itemSettingInfo.MaxProductBatch > 0 && requireQty > itemSettingInfo.MaxProductBatch)
            {
                var count = (int)(requireQty / itemSettingInfo.MaxProductBatch);
                // Append mode. A remainder at or above MinProductBatch becomes its own final
                // batch. A smaller remainder is added onto the last full batch instead: a total of
                // 205 gives [100, 105].
                if (BatchSettingConfig != null && BatchSettingConfig.Belong == MantissaBelong.Append)
                {
                    if (requireQty % itemSettingInfo.MaxProductBatch != 0 && requireQty % itemSettingInfo.MaxProductBatch >= itemSettingInfo.MinProductBatch)
                    {
                        count++;
                    }
                    for (int i = 1; i <= count; i++)
                    {
                        if (i < count)
                        {
                            result.Add(itemSettingInfo.MaxProductBatch);
                        }
                        else
                        {
                            result.Add(requireQty - itemSettingInfo.MaxProductBatch * (i - 1));
                        }
                    }
                }
                else
                {
                    // Other modes always give the remainder its own batch, raised to
                    // MinProductBatch when it is smaller and Min does not exceed Max: a total of
                    // 205 gives [100, 100, 10].
                    if (requireQty % itemSettingInfo.MaxProductBatch != 0)
                    {
                        count++;
                    }
                    for (int i = 1; i <= count; i++)
                    {
                        if (i < count)
                        {
                            result.Add(itemSettingInfo.MaxProductBatch);
                        }
                        else
                        {
                            var remainQty = requireQty - itemSettingInfo.MaxProductBatch * (i - 1);
                            if (remainQty < itemSettingInfo.MinProductBatch && itemSettingInfo.MinProductBatch <= itemSettingInfo.MaxProductBatch)
                            {
                                remainQty = itemSettingInfo.MinProductBatch;
                            }
                            result.Add(remainQty);
                        }
                    }
                }
            }
            else
            {
                result.Add(requireQty);
            }
            return result;
        }

        /// <summary>
        /// 一对一分配物料
        /// </summary>
        /// <param name="demand"></param>
        /// <param name="demandDetail"></param>
        protected virtual void AssignItemToSupplyInfo(DemandInfo demand, DemandDetailInfo demandDetail)
        {
            // Zero needs no supply. Otherwise one supply of exactly the remaining quantity is
            // created and fully assigned to this detail.
            decimal requireQty = demandDetail.RemainQty;
            if (requireQty == 0)
            {
                return;
            }
            SupplyInfo supplyInfo = CreateReplenishSupplyInfo(demandDetail, demandDetail.RequireStartDate, requireQty);
            demandDetail.AssignQty += requireQty;
            demandDetail.AssignMode = demandDetail.AssignMode | CurrAssignMode;
            demandDetail.AssignMarking = true;
            KittingManager.SupplyPool.AddSupplyInfo(supplyInfo);
            // The relation records the same quantity for both quantity arguments, and isCalculate
            // is false, just as in the batch path.
            KittingManager.SupplyDemandPool.AddSupplyDemandRelation(demand, demandDetail, supplyInfo, requireQty, requireQty, CurrAssignMode, isCalculate: false);
        }

        /// <summary>
        /// 创建生产建议供应信息
        /// </summary>
        /// <param name="demandDetail"></param>
        /// <param name="requireStartDate"></param>
        /// <param name="requireQty"></param>
        /// <returns></returns>
        protected virtual SupplyInfo CreateReplenishSupplyInfo(DemandDetailInfo demandDetail, DateTime requireStartDate, decimal requireQty)
        {
            SupplyInfo supplyInfo = new SupplyInfo(true);
            // The id comes from the manager's generator, keyed to the MrpAssignSupply type.
            supplyInfo.SupplyId = KittingManager.GenerateIdHelper.GetNewId<MrpAssignSupply>();
            supplyInfo.SupplyType = SupplyType;
            if (SupplyType == SupplySourceType.ProductAdvice)
            {
                supplyInfo.ProductBomId = demandDetail.ProductBomId;
            }
            supplyInfo.ItemId = demandDetail.ItemId;
            supplyInfo.ItemCode = demandDetail.ItemCode;
            supplyInfo.ItemName = demandDetail.ItemName;
            // The supply date is the requirement start date the caller passes in, not a date
            // derived from lead time or calendars.
            supplyInfo.SupplyDate = requireStartDate;
            supplyInfo.AvailableQty = requireQty;
            supplyInfo.Priority = 100;
            supplyInfo.AssignQty = requireQty;
            supplyInfo.ItemExtProp = demandDetail.ItemExtProp;
            supplyInfo.ItemExtPropName = demandDetail.ItemExtPropName;
            // Each property entry from the demand goes through Copy before it is added to the
            // supply's PropertyInfoList.
            foreach (var item in demandDetail.PropertyInfoList)
            {
                var newItem = item.Copy();
                supplyInfo.PropertyInfoList.Add(newItem);
            }
            return supplyInfo;
        }
    }
}
