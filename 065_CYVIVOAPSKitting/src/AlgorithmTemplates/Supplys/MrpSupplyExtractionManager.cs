/*
 * Builds the supply side of an MRP run on the shared MrpTemplate. It chooses the extraction
 * classes registered for the requested supply ranges and runs each one against the template. It
 * then loads BOM data for every extracted item and fills in item codes, names and property groups.
 * Next it drops replenishment-advice supplies when the project says so, and removes supplies whose
 * source order is tied to a WIP order. The survivors go into the template's SupplyPool.
 */
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.EventMessages.APS.PlanTasks;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys
{
    [Serializable]
    [Service(FallbackType = typeof(MrpSupplyExtractionManager), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class MrpSupplyExtractionManager
    {
        protected MrpTemplate MrpTemplate { get; set; }

        public MrpSupplyExtractionManager(MrpTemplate mrpTemplace)
        {
            this.MrpTemplate = mrpTemplace;
        }

        /// <summary>
        /// 抽取供应信息
        /// </summary>
        public void ExtractSupplysByRange(List<string> supplyRanges)
        {
            List<Tuple<string, string, Type, int>> extractionPointList = ExtractionPointAttribute.GetExtractionPointList(false);

            // Item1 of each registration is compared with the requested ranges and Item3 is the
            // extractor type. Distinct makes a type registered under several requested ranges run
            // only once.
            List<Type> extractionTypes = extractionPointList.Where(p => supplyRanges.Contains(p.Item1)).Select(p => p.Item3).Distinct().ToList();
            // Each type is instantiated by reflection as an ISupplyExtraction, so a registered
            // type that cannot be created or cast fails here.
            List<ISupplyExtraction> supplyExtractions = extractionTypes.Select(p => ReflectionHelper.CreateInstance<ISupplyExtraction>(p)).ToList();

            List<SupplyInfo> supplyInfoList = new List<SupplyInfo>();

            //依次进行各种供应的抽取
            foreach (ISupplyExtraction supplyExtraction in supplyExtractions)
            {
                List<SupplyInfo> list = supplyExtraction.ExtractionSupplyInfos(MrpTemplate);
                supplyInfoList.AddRange(list);
                // Called once after each extractor finishes.
                MrpTemplate.LinkSemaphore();
            }

            // With no supplies, the method returns before any BOM loading and leaves the supply
            // pool unchanged.
            if (supplyInfoList.Count == 0)
            {
                return;
            }

            ProductBomPool productBomPool = MrpTemplate.BomPool;
            var itemPropertyValuePool = MrpTemplate.ItemPropertyValuePool;

            List<double> itemIds = supplyInfoList.Select(p => p.ItemId).Distinct().ToList();
            List<CYVIVO.Items.ItemSourceType> productionTypes = new List<CYVIVO.Items.ItemSourceType> { CYVIVO.Items.ItemSourceType.Stock, CYVIVO.Items.ItemSourceType.Produce, CYVIVO.Items.ItemSourceType.Purchase };
            // BOM data is loaded once for the distinct item ids across all extractors, restricted
            // to stock, produce and purchase source types, and then validated.
            productBomPool.LoadData(itemIds, productionTypes, itemPropertyValuePool);
            productBomPool.Validate();

            foreach (var supplyInfo in supplyInfoList)
            {
                //加载物料信息
                supplyInfo.SetItemInfo(MrpTemplate.DicItemInfo);
                itemPropertyValuePool.SetPropertyGroup(supplyInfo.PropertyInfoList);
            }

            //是否自动替换补货计划,如果自动替换不参与计算
            if (MrpTemplate.MrpAssignProject.DeleteReplenish)
            {
                // The filter runs after BOM loading, so advice-only items still had their BOM data
                // loaded.
                supplyInfoList.RemoveAll(p => p.SupplyType == SupplySourceType.ProductAdvice || p.SupplyType == SupplySourceType.PurchaseAdvice);
            }
            // Runs on the already filtered list, so dropped advice supplies take no part in the
            // WIP lookup.
            DistinctWipWoAndPlan(supplyInfoList);

            // Supplies whose type-and-id key is already in the pool are skipped by the pool.
            MrpTemplate.SupplyPool.AddSupplyInfos(supplyInfoList);
        }

        /// <summary>
        /// 如果存在"计划单下达工单"和"工单",去掉其中的一条记录
        /// </summary>
        /// <param name="supplyInfoList"></param>
        protected void DistinctWipWoAndPlan(List<SupplyInfo> supplyInfoList)
        {
            if (supplyInfoList == null || supplyInfoList.Count == 0)
            {
                return;
            }

            var wipOrderSupplyInfos = supplyInfoList.Where(p => p.SupplyType == SupplySourceType.WipOrder).ToList();
            if (wipOrderSupplyInfos.IsNullOrEmpty())
            {
                return;
            }
            // Only WIP-order supplies feed the relation lookup; their distinct source orders are
            // sent to IWipOrderRelation.
            var sourceOrders = wipOrderSupplyInfos.Select(p => p.SourceOrder).Distinct().ToList();
            var wipOrderRelation = AppRuntime.Service.Resolve<IWipOrderRelation>();
            List<WipOrderInfo> realtions = wipOrderRelation.GetWipOrderRelations(sourceOrders);

            HashSet<string> poCodes = new HashSet<string>(realtions.Select(p => p.OrderCode).Distinct());
            // Any supply, of any type, is removed when its SourceOrder equals one of the returned
            // order codes.
            supplyInfoList.RemoveAll(p => poCodes.Contains(p.SourceOrder));
        }
    }
}
