/*
 * Counts distinct process order ids in the plan rows only and returns the count as a string. Rows
 * from the order list are not considered here.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.KpiParamSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.KpiParamSettings
{
    [KpiQuota("已排程制程单数", "计划指标", "从当前天开始，高级计划中所有“已排程”状态的制程单数", 7)]
    public class SchedulingQtyApKpi : IAPKpiCalculator
    {
        public string SummaryQuota(UIDataCreator uiDataCreator, List<APLoadingData> poDataList, List<APLoadingData> planDataList)
        {
            return planDataList.Select(p => p.ProcessTechOrderId).Distinct().Count().ToString();
        }
    }
}
