/*
 * Sums the waiting hours between process orders and the process orders they depend on. Rows that
 * have both suggested times and at least one predecessor are grouped by process order. For each
 * group, the wait runs from midnight after the latest predecessor end to the group's earliest
 * suggested start. The total is rounded to two decimals and returned as a string.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.KpiParamSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.KpiParamSettings
{
    [KpiQuota("总等待工时(h)", "生产指标", "指前后两个关联制程间间隔的时间（h）", 18)]
    public class WaitTimeApKpi : IAPKpiCalculator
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
            
            double totalWaitHour = 0;
            // A row without a suggested start or end, or without predecessors, is excluded before
            // grouping.
            var GroupPlan = productData.Where(p => p.ProcessSuggestStart != null && p.ProcessSuggestEnd != null && p.PrepositionRelationOrders.Any()).GroupBy(p => p.ProcessTechOrderId).ToList();
            foreach (var ltls in GroupPlan)
            {
                // Flattens the predecessor collections of every row in the group into a single
                // list.
                var preQ = ltls.SelectMany(q => q.PrepositionRelationOrders.SelectMany(s => s.Value)).Where(p => p.ProcessSuggestEnd != null).ToList();
                if (preQ.Any())
                {
                    // Only predecessors that have a suggested end are considered here.
                    DateTime date = preQ.Max(p => p.ProcessSuggestEnd.Value);
                    DateTime preDate = date.Date;
                    // The wait counts from the start of the day after the predecessor ends. For
                    // example, an end at 15:00 gives the next midnight, and a start at 06:00 the
                    // day after that adds 6 hours.
                    DateTime nextDate = preDate.AddDays(1);
                    DateTime suggestDate = ltls.Min(q => q.ProcessSuggestStart.Value);
                    // A start on or before that midnight adds nothing, so overlaps never reduce
                    // the total.
                    if (suggestDate > nextDate)
                    {
                        totalWaitHour += (suggestDate - nextDate).TotalHours;
                    }
                }
            }
            return (Math.Round(totalWaitHour, 2)).ToString();
        }
    }
}
