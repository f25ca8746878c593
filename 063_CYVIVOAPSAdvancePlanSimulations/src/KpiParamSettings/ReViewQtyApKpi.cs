/*
 * Returns the number of distinct process orders with a reviewed row, counted across the order and
 * plan lists, as a string. An empty string is returned when either list is null.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.KpiParamSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.KpiParamSettings
{
    [KpiQuota("已评审制程单数", "计划指标", "从当前天开始，高级计划中所有评审状态的制程单数", 6)]
    public class ReViewQtyApKpi : IAPKpiCalculator
    {
        public string SummaryQuota(UIDataCreator uiDataCreator, List<APLoadingData> poDataList, List<APLoadingData> planDataList)
        {
            if (poDataList == null || planDataList == null)
            {
                return string.Empty;
            }

            List<APLoadingData> productData = new List<APLoadingData>(poDataList.Count + planDataList.Count);
            productData.AddRange(poDataList);
            productData.AddRange(planDataList);
            // Only rows whose ReviewStatus equals 已评审 pass the filter. Several such rows of the
            // same process order count once.
            return productData.Where(p => p.ReviewStatus == ReviewStatus.已评审).Select(p => p.ProcessTechOrderId).Distinct().Count().ToString();
        }
    }
}
