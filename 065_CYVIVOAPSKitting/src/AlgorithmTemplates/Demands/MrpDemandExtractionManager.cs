/*
 * Builds the template's demand set. Extraction classes are chosen by range name, each one yields
 * demand headers, and the template's in-memory extractions add more. If no headers come back, the
 * process stops there. Otherwise the BOM pool is loaded for every product and part id, validated
 * and indexed by the headers' bom ids, and only then are material lines extracted from the same
 * sources. After item info and property groups are filled in, the lists are filtered in sequence:
 * product-advice demands are dropped when the project sets DeleteReplenish, schedule demands that
 * share a work order with a WIP order are merged into it, and material lines that the kitting
 * config does not join are removed. The survivors go to DemandPool and DemandMaterialPool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Services;
using CYVIVO.APS.Common.Tools;

using CYVIVO.Items.ProductBoms;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;

using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.ItemKittingConfigs;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Items;



namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Demands
{
    [Serializable]
    [Service(ServiceLifeStyle = ServiceLifeStyle.Transient, FallbackType = typeof(MrpDemandExtractionManager))]
    public class MrpDemandExtractionManager
    {
        /// <summary>
        /// 计算模板
        /// </summary>
        protected MrpTemplate MrpTemplate { get; set; }

        public MrpDemandExtractionManager(MrpTemplate mrpTemplate)
        {
            this.MrpTemplate = mrpTemplate;
        }

        /// <summary>
        /// 根据需求范围 提取需求
        /// </summary>
        /// <param name="demandRanges"></param>
        public void ExtractDemandsByRange(List<string> demandRanges)
        {
            // Item1 of each tuple is a range name and Item3 the extraction type.
            List<System.Tuple<string, string, Type, int>> extractionPointList = ExtractionPointAttribute.GetExtractionPointList(true);
            // Distinct gives one instance per type even when several selected range names map to
            // the same type.
            List<Type> extractionTypeList = extractionPointList.Where(p => demandRanges.Contains(p.Item1)).Select(p => p.Item3).Distinct().ToList();
            List<IDemandExtraction> demandExtractionList = extractionTypeList.Select(p => ReflectionHelper.CreateInstance<IDemandExtraction>(p)).ToList();

            List<DemandInfo> demandInfoList = new List<DemandInfo>();
            foreach (var demandExtraction in demandExtractionList)
            {
                var tempList = demandExtraction.ExtractionDemandInfos(this.MrpTemplate);
                demandInfoList.AddRange(tempList);
                // Called once after each extraction's headers are added.
                this.MrpTemplate.LinkSemaphore();
            }

            if (this.MrpTemplate.MemoryDemandList != null)
            {
                foreach (var demandExtraction in this.MrpTemplate.MemoryDemandList)
                {
                    demandInfoList.AddRange(demandExtraction.ExtractionDemandInfos(this.MrpTemplate));
                }
            }

            // With no headers, material lines are not extracted and neither pool is changed.
            if (demandInfoList.Count == 0)
            {
                return;
            }

            var bomPool = this.MrpTemplate.BomPool;
            var itemPropertyPool = this.MrpTemplate.ItemPropertyValuePool;
            var itemIdList = demandInfoList.Select(p => p.ItemId).ToList();
            // Both part and product ids are loaded, deduplicated, so BOM data covers both sides of
            // each demand.
            itemIdList.AddRange(demandInfoList.Select(p => p.ProductId));
            itemIdList = itemIdList.Distinct().ToList();
            var itemSourceTypeList = new List<ItemSourceType>() { ItemSourceType.Manufacture, ItemSourceType.Buy, ItemSourceType.Virtual };
            bomPool.LoadData(itemIdList, itemSourceTypeList, itemPropertyPool);
            bomPool.Validate();
            // Only headers that carry a ProductBomId contribute, each id once.
            bomPool.InitDicBomIdDetailList(demandInfoList.Where(p => p.ProductBomId != null).Select(p => p.ProductBomId.Value).Distinct().ToList());

            var demandDetailList = new List<DemandDetailInfo>();
            // The same extraction instances are reused, so each source gives its headers above and
            // its material lines here.
            foreach (var demandExtraction in demandExtractionList)
            {
                var tempList = demandExtraction.ExtractionDemandDetails(this.MrpTemplate);
                demandDetailList.AddRange(tempList);
            }

            if (this.MrpTemplate.MemoryDemandList != null)
            {
                foreach (var demandExtraction in this.MrpTemplate.MemoryDemandList)
                {
                    demandDetailList.AddRange(demandExtraction.ExtractionDemandDetails(this.MrpTemplate));
                }
            }


            // Item info and property groups are filled before any filtering, so removed demands
            // are processed too.
            foreach (var demandInfo in demandInfoList)
            {
                demandInfo.SetItemInfo(this.MrpTemplate.DicItemInfo);
                itemPropertyPool.SetPropertyGroup(demandInfo.ProductPropertyInfoList);
                itemPropertyPool.SetPropertyGroup(demandInfo.ItemPropertyInfoList);
            }

            foreach (var demandDetail in demandDetailList)
            {
                demandDetail.SetItemInfo(this.MrpTemplate.DicItemInfo);
                itemPropertyPool.SetPropertyGroup(demandDetail.PropertyInfoList);
            }

            
            // The check is "== true", which also accepts a nullable flag and treats null as false.
            if (this.MrpTemplate.MrpAssignProject.DeleteReplenish == true)
            {
                demandInfoList.RemoveAll(p => p.DemandType == DemandSourceType.ProductAdvice);
                // Details are removed by their own type, matching the header filter above.
                demandDetailList.RemoveAll(p => p.DemandType == DemandSourceType.ProductAdvice);
            }

            // This runs before ExcludeJoinAssign, so merged-away schedule demands never reach the
            // join check.
            this.DistinctWipWoAndPlan(demandInfoList, demandDetailList);

            this.ExcludeJoinAssign(demandInfoList, demandDetailList);
            

            this.MrpTemplate.DemandPool.AddDemandInfos(demandInfoList);
            this.MrpTemplate.DemandMaterialPool.AddDemandDetailInfos(demandDetailList);
        }

        protected void DistinctWipWoAndPlan(List<DemandInfo> demandInfoList, List<DemandDetailInfo> demandDetailList)
        {
            // ToDictionary throws ArgumentException if two WipWo demands share a WoNo. The same
            // applies below to two ProductSchedule demands with the same key.
            var woNoAndWipWoDemandInfoDic = demandInfoList.Where(p => p.DemandType == DemandSourceType.WipWo && !string.IsNullOrEmpty(p.WoNo)).ToDictionary(p => p.WoNo);
            // Only schedule demands whose WoNo also belongs to a WipWo demand are chosen for
            // removal.
            var dicRemoveDemand = demandInfoList.Where(p => p.DemandType == DemandSourceType.ProductSchedule && !string.IsNullOrEmpty(p.WoNo) && woNoAndWipWoDemandInfoDic.ContainsKey(p.WoNo)).ToDictionary(p => p.GetKey());
            if (dicRemoveDemand.Count == 0)
            {
                return;
            }
            foreach (var productSchedule in dicRemoveDemand.Values)
            {
                DemandInfo wipWo = null;
                if (woNoAndWipWoDemandInfoDic.TryGetValue(productSchedule.WoNo, out wipWo))
                {
                    // For example, a WipWo and a ProductSchedule both on "W1": the WipWo takes the
                    // schedule's sale, order, tech-order and plan fields, even where those are
                    // null or empty, and the schedule demand is then dropped.
                    wipWo.SaleCode = productSchedule.SaleCode;
                    wipWo.AboveOrderCode = productSchedule.AboveOrderCode;
                    wipWo.TopOrderCode = productSchedule.TopOrderCode;
                    wipWo.OrderID = productSchedule.OrderID;
                    wipWo.OrderCode = productSchedule.OrderCode;
                    wipWo.TechOrderId = productSchedule.TechOrderId;
                    wipWo.TechOrderCode = productSchedule.TechOrderCode;
                    wipWo.PlanID = productSchedule.PlanID;
                    wipWo.PlanCode = productSchedule.PlanCode;
                    wipWo.PlanTaskDetailId = productSchedule.PlanTaskDetailId;
                }
            }

            demandInfoList.RemoveAll(demandInfo => dicRemoveDemand.ContainsKey(demandInfo.GetKey()));
            // Details are matched through their parent key, so all lines of a removed schedule
            // demand go with it.
            demandDetailList.RemoveAll(demandDetail => dicRemoveDemand.ContainsKey(demandDetail.GetDemandKey()));
        }

        /// <summary>
        /// 根据关系, 完全排除不相干的物料
        /// </summary>
        /// <param name="demandInfoList"></param>
        /// <param name="demandDetailList"></param>
        protected virtual void ExcludeJoinAssign(List<DemandInfo> demandInfoList, List<DemandDetailInfo> demandDetailList)
        {
            // If either list is empty, nothing is filtered.
            if (demandInfoList.IsNullOrEmpty() || demandDetailList.IsNullOrEmpty())
            {
                return;
            }

            ItemKittingConfigPool kittingConfigPool = this.MrpTemplate.KittingConfigPool;
            // The grouped lists are new lists holding the same detail objects, so each removal
            // below must be made in both the group and the flat list.
            var dicDemandDetail = demandDetailList.GroupBy(p => p.GetDemandKey()).ToDictionary(p => p.Key, p => p.ToList());

            int i = 0;
            while (i < demandInfoList.Count)
            {
                var demandInfo = demandInfoList[i];
                
                bool flagMoveNext = true;
                List<DemandDetailInfo> demandDetailInfoList = null;
                if (dicDemandDetail.TryGetValue(demandInfo.GetKey(), out demandDetailInfoList))
                {
                    int j = 0;
                    // j does not advance after a removal, because the next item has shifted into
                    // slot j.
                    while (j < demandDetailInfoList.Count)
                    {
                        var demandDetailInfo = demandDetailInfoList[j];

                        // Each line is checked as a product and part pair, using the header's
                        // ProductId and the line's ItemId.
                        if (!kittingConfigPool.IsJoinAssign(demandInfo.ProductId, demandDetailInfo.ItemId))
                        {
                            demandDetailInfoList.Remove(demandDetailInfo);
                            demandDetailList.Remove(demandDetailInfo);
                            continue;
                        }
                        j++;
                    }

                    // If every line of a demand is rejected, the demand is removed. Demands with
                    // no lines at all are kept, and so are lines whose key has no header.
                    if (demandDetailInfoList.IsNullOrEmpty())
                    {
                        demandInfoList.Remove(demandInfo);
                        // i stays put because the next demand has moved into slot i.
                        flagMoveNext = false;
                    }
                }

                if (flagMoveNext)
                {
                    i++;
                }
            }
        }
    }
}
