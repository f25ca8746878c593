/*
 * Collects forecast demands from extraction classes chosen by name and loads them into the
 * template's demand pool. ExtractDemandsByRange instantiates the chosen demand extraction types
 * and lets each one extract from the ForecastTemplate. It then loads and validates the template's
 * BOM pool for the demanded items, fills in item details from the template's item dictionary, and
 * hands the list to the demand pool. The template given to the constructor supplies the BOM pool,
 * the item dictionary and the demand pool, so all three must be present before extraction runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Demands
{
    /// <summary>
    /// 预测需求提取管理器
    /// </summary>
    [Service(FallbackType = typeof(ForecastDemandExtractionManager), ServiceLifeStyle = ServiceLifeStyle.Hybrid)]
    [Serializable]
    public class ForecastDemandExtractionManager
    {
        #region Properties

        /// <summary>
        /// 预测模板
        /// </summary>
        protected ForecastTemplate ForecastTemplate { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        ///  预测需求提取管理器
        /// </summary>
        /// <param name="forecastTemplate">预测模板</param>
        public ForecastDemandExtractionManager(ForecastTemplate forecastTemplate)
        {
            this.ForecastTemplate = forecastTemplate;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// 按照指定需求范围提取预测需求
        /// </summary>
        /// <param name="demandRanges">需求范围名称列表</param>
        public void ExtractDemandsByRange(List<string> demandRanges)
        {
            // Range names are matched against each extraction point's Caption (Item1), and a name
            // with no match is ignored. Distinct keeps one instance per type even when two names
            // resolve to the same type.
            List<Tuple<string, string, Type, Int32>> tuples = ForeExtractionPointAttribute.GetExtractionPointList(true);
            //获取所有需求范围类型
            List<Type> demandRangeTypes = tuples.Where(p => demandRanges.Contains(p.Item1)).Select(p => p.Item3).Distinct().ToList();
            //获取预测需求范围实例
            List<IForeDemandExtraction> foreDemandRanges = demandRangeTypes.Select(p => ReflectionHelper.CreateInstance<IForeDemandExtraction>(p)).ToList();
            List<ForeDemandInfo> foreDemandInfos = new List<ForeDemandInfo>();
            foreach (IForeDemandExtraction foreDemandRange in foreDemandRanges)
            {
                // Results from each extraction are appended in SortIndex order. Duplicates stay in
                // the list until the demand pool drops repeated keys.
                List<ForeDemandInfo> demandInfos = foreDemandRange.ExtractionForeDemandInfos(this.ForecastTemplate);
                foreDemandInfos.AddRange(demandInfos);
            }
            if (foreDemandInfos.Count == 0)
            {
                // When there are no demands, the BOM pool is not loaded and the demand pool is not
                // touched.
                return;
            }
            ProductBomPool pool = ForecastTemplate.BomPool;
            List<double> productIds = foreDemandInfos.Select(p => p.ItemId).ToList();
            productIds.AddRange(foreDemandInfos.Select(p => p.ItemId));
            // Distinct leaves each demanded ItemId once before the BOM load.
            productIds = productIds.Distinct().ToList();
            //确保物料默认工厂有数据  
            List<ItemSourceType> itemTypes = new List<ItemSourceType>() { ItemSourceType.Self, ItemSourceType.Purchase };
            // The BOM pool is loaded only for self-made and purchased source types, and it is
            // validated before item details are applied.
            pool.LoadData(productIds, itemTypes);
            pool.Validate();
            // A demand whose ItemId is missing from DicItemInfo keeps the code, name, model and
            // type it was extracted with.
            foreach (ForeDemandInfo info in foreDemandInfos)
            {
                //不存在不匹配的工厂场景
                info.SetItemInfo(ForecastTemplate.DicItemInfo);
            }
            // AddDemandInfos keeps the first demand for each DemandType|Id|ItemId key, so a later
            // duplicate from another extraction is dropped.
            ForecastTemplate.DemandPool.AddDemandInfos(foreDemandInfos);

        }

        #endregion Methods
    }
}
