/*
 * Returns the number of distinct process orders that have at least one locked row, counted across
 * the order and plan lists together and returned as a string.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.KpiParamSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.KpiParamSettings
{
    [KpiQuota("锁定制程单数", "计划指标", "从当前天开始，高级计划中所有“锁定”状态的制程单数", 8)]
    public class LockedQtyApKpi : IAPKpiCalculator
    {
        public string SummaryQuota(UIDataCreator uiDataCreator, List<APLoadingData> poDataList, List<APLoadingData> planDataList)
        {
            List<APLoadingData> productData = new List<APLoadingData>(poDataList.Count + planDataList.Count);
            productData.AddRange(poDataList);
            productData.AddRange(planDataList);
            // Rows are counted by ProcessTechOrderId, so several locked rows of one process order
            // count once.
            return productData.Where(p => p.IsLocked).Select(p => p.ProcessTechOrderId).Distinct().Count().ToString();
        }
    }
}
