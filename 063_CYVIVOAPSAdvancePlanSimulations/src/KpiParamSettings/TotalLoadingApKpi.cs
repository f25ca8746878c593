/*
 * Reports total loading hours, with that loading's share of capacity in brackets. The calculation
 * uses the same resource and date walk as the free-capacity KPI. Capacity counts only up to each
 * resource's last day with positive loading. Loading counts only on dates with positive capacity,
 * so loading on days without capacity is left out of both figures.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.KpiParamSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.KpiParamSettings
{
    [KpiQuota("总负荷(h)", "生产指标", "从当前天开始，每个资源到本资源最后一个有负荷的日期止的负荷之和", 17)]
    public class TotalLoadingApKpi : IAPKpiCalculator
    {
        public string SummaryQuota(UIDataCreator uiDataCreator, List<APLoadingData> poDataList, List<APLoadingData> planDataList)
        {
            var resDateLoading = uiDataCreator.LoadingPool.GetResDateLoading(uiDataCreator.DateNow);
            var resDateCapacity = uiDataCreator.CapacityPool.GetResDateCapacity(uiDataCreator.DateNow);
            double totalCapacity = 0;
            double totalLoading = 0;
            foreach (var resDateCap in resDateCapacity)
            {
                var dateCapDic = resDateCap.Value;
                Dictionary<DateTime, double> dateLoadingDic;
                resDateLoading.TryGetValue(resDateCap.Key, out dateLoadingDic);
                // Resources with no positive loading are skipped completely, so they add neither
                // capacity nor loading.
                if (dateLoadingDic == null || dateLoadingDic.All(p => p.Value <= 0))
                    continue;
                DateTime maxLoadDate = dateLoadingDic.Where(p => p.Value > 0).Max(p => p.Key);
                foreach (var dateCap in dateCapDic)
                {
                    // Applies the cut-off at the resource's last loaded day. For example, loading
                    // that ends on the 5th excludes capacity from the 6th on, which keeps the
                    // percentage from being diluted by empty later days.
                    if (dateCap.Value <= 0 || dateCap.Key > maxLoadDate) continue;
                    totalCapacity += dateCap.Value;
                    double tmpLoading = 0;
                    // A missing or non-positive loading entry on a capacity day adds nothing to
                    // the loading total.
                    if (dateLoadingDic.TryGetValue(dateCap.Key, out tmpLoading) && tmpLoading > 0)
                    {
                        totalLoading += tmpLoading;
                    }
                }
            }
            // Example: loading 80 over capacity 100 gives "80(80%)". With zero capacity the
            // percentage part is reported as 0.
            string ret = string.Format("{0}({1}%)", Math.Round(totalLoading, 1), totalCapacity > 0 ? Math.Round(totalLoading / totalCapacity * 100.0, 1) : 0);
            return ret;
        }
    }
}
