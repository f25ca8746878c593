/*
 * Counts the resource-days whose loading falls below a share of that day's capacity. The share
 * comes from the LowLoadingRate setting. Days are taken from the capacity pool at DateNow, but
 * only days with positive capacity up to each resource's last day with positive loading. Resources
 * with no positive loading are skipped completely.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.KpiParamSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.KpiParamSettings
{
    [KpiQuota("低负荷总天数", "计划指标", "从当前天开始，每个资源上 负荷 < 低负荷数 的天数总和；(包括有产能无负荷天数)", 15)]
    public class LowLoadingApKpi : IAPKpiCalculator
    {
        public string SummaryQuota(UIDataCreator uiDataCreator, List<APLoadingData> poDataList, List<APLoadingData> planDataList)
        {
            var resDateLoading = uiDataCreator.LoadingPool.GetResDateLoading(uiDataCreator.DateNow);
            var resDateCapacity = uiDataCreator.CapacityPool.GetResDateCapacity(uiDataCreator.DateNow);
            int lowDateCount = 0;
            // LowLoadingRate is a percentage. For example, 30 becomes 0.3, so a day with capacity
            // 8 counts as low when its loading is under 2.4.
            double calValue = Math.Round(uiDataCreator.Settings.LowLoadingRate / 100.0, 3);
            foreach (var resDateCap in resDateCapacity)
            {
                var dateCapDic = resDateCap.Value;
                Dictionary<DateTime, double> dateLoadingDic;
                resDateLoading.TryGetValue(resDateCap.Key, out dateLoadingDic);
                if (dateLoadingDic == null || dateLoadingDic.All(p => p.Value <= 0))
                    continue;
                DateTime maxLoadDate = dateLoadingDic.Where(p => p.Value > 0).Max(p => p.Key);
                foreach (var dateCap in dateCapDic)
                {
                    if (dateCap.Value <= 0 || dateCap.Key > maxLoadDate) continue;
                    double tmpLoad = dateCap.Value * calValue;
                    // A day that has capacity but no loading entry counts as low, as does a day
                    // whose loading is below the threshold. Loading exactly at the threshold does
                    // not count.
                    if (!dateLoadingDic.ContainsKey(dateCap.Key) || tmpLoad > dateLoadingDic[dateCap.Key])
                        lowDateCount++;
                }
            }
            return lowDateCount.ToString();
        }
    }
}
