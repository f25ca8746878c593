/*
 * Returns the number of distinct production order ids across the order and plan rows, as a string.
 * An empty string is returned when either list is null.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.KpiParamSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.KpiParamSettings
{
    [KpiQuota("生产单数", "生产订单指标", "从当前天开始，所有高级计划中的生产订单数", 1)]
    public class ProductOrderQtyApKpi : IAPKpiCalculator
    {
        public string SummaryQuota(UIDataCreator uiDataCreator, List<APLoadingData> poDataList, List<APLoadingData> planDataList)
        {
            if (poDataList == null || planDataList == null)
            {
                return string.Empty;
            }

            // Merges both lists first, so a production order with rows in both lists, or with
            // several rows, is counted once.
            List<APLoadingData> productData = new List<APLoadingData>(poDataList.Count + planDataList.Count);
            productData.AddRange(poDataList);
            productData.AddRange(planDataList);
            return productData.Select(p => p.ProductOrderId).Distinct().Count().ToString();
        }
    }
}
