/*
 * Sums each resource's positive daily capacity from the pool at DateNow. Days after the resource's
 * last day with positive loading are excluded. The total is rounded to one decimal and returned as
 * a string.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.KpiParamSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.KpiParamSettings
{
    [KpiQuota("总产能(h)", "生产指标", "从当前天开始，每个资源到本资源最后一个有负荷的日期止的产能之和", 16)]
    public class TotalCapacityApKpi : IAPKpiCalculator
    {
        public string SummaryQuota(UIDataCreator uiDataCreator, List<APLoadingData> poDataList, List<APLoadingData> planDataList)
        {
            var resDateLoading = uiDataCreator.LoadingPool.GetResDateLoading(uiDataCreator.DateNow);
            var resDateCapacity = uiDataCreator.CapacityPool.GetResDateCapacity(uiDataCreator.DateNow);
            double totalCapacity = 0;
            foreach (var resDateCap in resDateCapacity)
            {
                var dateCapDic = resDateCap.Value;
                Dictionary<DateTime, double> dateLoadingDic;
                resDateLoading.TryGetValue(resDateCap.Key, out dateLoadingDic);
                // Resources with no loading, or with only zero or negative loading, contribute no
                // capacity at all, even if they have capacity days.
                if (dateLoadingDic == null || dateLoadingDic.All(p => p.Value <= 0))
                    continue;
                // Sets the cut-off for this resource. If the last positive loading falls on the
                // 5th, capacity from the 6th onward is excluded.
                DateTime maxLoadDate = dateLoadingDic.Where(p => p.Value > 0).Max(p => p.Key);
                foreach (var dateCap in dateCapDic)
                {
                    // Zero or negative capacity days are skipped, so they cannot reduce the total.
                    if (dateCap.Value <= 0 || dateCap.Key > maxLoadDate) continue;
                    totalCapacity += dateCap.Value;
                }
            }
            return Math.Round(totalCapacity, 1).ToString();
        }
    }
}
