/*
 * Returns the number of distinct process order ids across the order and plan rows, as a string. An
 * empty string is returned when either list is null.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.KpiParamSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.KpiParamSettings
{
    [KpiQuota("制程单数", "计划指标", "从当前天开始，高级计划中所有的制程单数", 5)]
    public class ProcessTechOrderQtyApKpi : IAPKpiCalculator
    {
        public string SummaryQuota(UIDataCreator uiDataCreator, List<APLoadingData> poDataList, List<APLoadingData> planDataList)
        {
            if (poDataList == null || planDataList == null)
            {
                return string.Empty;
            }

            // Merges both lists before the distinct count, so a process order present in both
            // lists is counted once. The list is presized to the combined length.
            List<APLoadingData> productData = new List<APLoadingData>(poDataList.Count + planDataList.Count);
            productData.AddRange(poDataList);
            productData.AddRange(planDataList);
            return productData.Select(p => p.ProcessTechOrderId).Distinct().Count().ToString();
        }
    }
}
