/*
 * Counts the resource-days whose positive loading exceeds that day's capacity by more than 0.01,
 * summed over every resource in the loading pool at DateNow. The loop walks the loading entries
 * rather than the capacity entries, so no last-loaded-date cut-off applies.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.KpiParamSettings;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.AdvancePlan.Simulations.KpiParamSettings
{
    [KpiQuota("超负荷总天数", "计划指标", "从当前天开始，每个资源组上 负荷 > 100% 的天数总和", 14)]
    public class OverLoadingApKpi : IAPKpiCalculator
    {
        public string SummaryQuota(UIDataCreator uiDataCreator, List<APLoadingData> poDataList, List<APLoadingData> planDataList)
        {
            var resDateLoading = uiDataCreator.LoadingPool.GetResDateLoading(uiDataCreator.DateNow);
            var resDateCapacity = uiDataCreator.CapacityPool.GetResDateCapacity(uiDataCreator.DateNow);
            int overDateCount = 0;
            foreach (var dateLoadingDic in resDateLoading)
            {
                var dateLoadings = dateLoadingDic.Value;
                Dictionary<DateTime, double> dateCaps;
                resDateCapacity.TryGetValue(dateLoadingDic.Key, out dateCaps);
                foreach (var dateLoading in dateLoadings)
                {
                    // A loaded day with no capacity record for its resource or date counts as
                    // overloaded. The 0.01 margin means, for example, that loading 8.005 on
                    // capacity 8 does not count.
                    if (dateLoading.Value > 0 && (dateCaps == null || !dateCaps.ContainsKey(dateLoading.Key) || dateLoading.Value - dateCaps[dateLoading.Key] > 0.01))
                        overDateCount++;
                }
            }
            return overDateCount.ToString();
        }
    }
}
