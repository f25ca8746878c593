/*
 * Collects forecast supplies for a template. It picks the extraction point types registered under
 * the requested range labels, creates one instance of each and concatenates what they return. The
 * BOMs of the supplied items are then loaded into the template's shared BomPool, and each supply
 * gets its item code and name. The list is then handed to the template's SupplyPool. BomPool,
 * DicItemInfo and SupplyPool are read from the template, so they must be set before
 * ExtractSupplysByRange is called.
 */
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Items;
using CYVIVO.Items.ProductBoms;
using CYVIVO.Items.ProductBoms.Models;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Kitting.ForecastAlgorithmTemplates.Supplys
{
    /// <summary>
    /// Registered as a transient service with itself as the fallback type; InitSupplyData creates
    /// it directly with new.
    /// </summary>
    [Serializable]
    [CYVIVO.Services.Service(FallbackType = typeof(ForecastSupplyExtractionManager), ServiceLifeStyle = ServiceLifeStyle.Transient)]
    public class ForecastSupplyExtractionManager
    {
        #region 属性字段
        /// <summary>
        /// 所属的预测模板
        /// </summary>
        protected ForecastTemplate ForecastTemplate { get; set; }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ForecastSupplyExtractionManager(ForecastTemplate forecastTemplate)
        {
            this.ForecastTemplate = forecastTemplate;
        }
        #endregion

        #region 按需求范围分析供应
        /// <summary>
        /// 按需求范围分析供应
        /// </summary>
        /// <param name="supplyRanges">供应类型</param>
        public void ExtractSupplysByRange(List<string> supplyRanges)
        {
            // An empty list gets the default label added, which changes the caller's own list; a
            // null list throws from Any.
            if (!supplyRanges.Any())
            {
                supplyRanges.Add("预测订单");
            }
            List<Tuple<string, string, Type, int>> lstPointType = ForeExtractionPointAttribute.GetExtractionPointList(false);
            // Each tuple's first item is its range label and its third item is its type; Distinct
            // stops a type listed under two requested labels from running twice.
            List<Type> lstType = lstPointType.Where(p => supplyRanges.Contains(p.Item1)).Select(p => p.Item3).Distinct().ToList();

            List<IForeSupplyExtraction> lstIForeSupplyExtraction = lstType.Select(p => ReflectionHelper.CreateInstance<IForeSupplyExtraction>(p)).ToList();
            List<ForeSupplyInfo> lstSupplyInfo = new List<ForeSupplyInfo>();

            foreach (IForeSupplyExtraction supplyExtraction in lstIForeSupplyExtraction)
            {
                // Results are appended in the order of the extraction types; duplicates across
                // extractions are left for the pool to drop by key.
                List<ForeSupplyInfo> lstNewSupplyInfo = supplyExtraction.ExtractionForeSupplyInfos(this.ForecastTemplate);
                lstSupplyInfo.AddRange(lstNewSupplyInfo);
            }
            // With no supplies, the pool stays empty and no BOMs are loaded.
            if (lstSupplyInfo.Count == 0)
            {
                return;
            }

            ProductBomPool bomPool = this.ForecastTemplate.BomPool;
            List<double> supplyItemIds = lstSupplyInfo.Select(p => p.ItemId).Distinct().ToList();
            List<ItemSourceType> sourceTypes = new List<ItemSourceType>() { ItemSourceType.BBOMWB, ItemSourceType.PBOM };
            // The supplied items' BOMs go into the same pool that is later filled for demand
            // products.
            bomPool.LoadData(supplyItemIds, sourceTypes);
            bomPool.Validate();

            foreach (ForeSupplyInfo info in lstSupplyInfo)
            {
                info.SetItemInfo(this.ForecastTemplate.DicItemInfo);
            }

            this.ForecastTemplate.SupplyPool.AddSupplyInfos(lstSupplyInfo);
        }
        #endregion
    }
}
