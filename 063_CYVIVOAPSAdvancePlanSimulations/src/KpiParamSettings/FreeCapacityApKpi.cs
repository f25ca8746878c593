/*
 * Reports free hours as total capacity minus total loading, followed by that free share of
 * capacity in brackets. Capacity and loading come from the pools keyed by resource and date at
 * DateNow. Each resource's capacity counts only up to its last day with positive loading. Loading
 * counts only on dates that have positive capacity, so loading on dates without capacity is
 * ignored.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.KpiParamSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.KpiParamSettings
{
    [KpiQuota("空闲工时(h)", "生产指标", "从当前天开始，每个资源到本资源最后一个有负荷的日期止，空闲工时（h） =  总产能（h） - 总负荷（h）", 19)]
    public class FreeCapacityApKpi : IAPKpiCalculator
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
                // A resource with no loading entries, or with only zero or negative entries, adds
                // to neither total. Resources that have capacity but no work therefore leave the
                // result unchanged.
                if (dateLoadingDic == null || dateLoadingDic.All(p => p.Value <= 0))
                    continue;
                // Sets the cut-off date for this resource. If the last positive loading falls on
                // the 5th, capacity from the 6th onward is skipped.
                DateTime maxLoadDate = dateLoadingDic.Where(p => p.Value > 0).Max(p => p.Key);
                foreach (var dateCap in dateCapDic)
                {
                    if (dateCap.Value <= 0 || dateCap.Key > maxLoadDate) continue;
                    totalCapacity += dateCap.Value;
                    double tmpLoading = 0;
                    if (dateLoadingDic.TryGetValue(dateCap.Key, out tmpLoading) && tmpLoading > 0)
                    {
                        totalLoading += tmpLoading;
                    }
                }
            }
            double value = totalCapacity - totalLoading;
            // When loading exceeds capacity, the result is clamped so the free hours and the
            // percentage never go negative.
            if (value < 0) value = 0;
            // Example: capacity 100 and loading 80 gives "20(20%)". With zero total capacity the
            // percentage part is reported as 0.
            string ret = string.Format("{0}({1}%)", Math.Round(value, 1), totalCapacity > 0 ? Math.Round(value / totalCapacity * 100.0, 1) : 0);
            return ret;
        }
    }
}
