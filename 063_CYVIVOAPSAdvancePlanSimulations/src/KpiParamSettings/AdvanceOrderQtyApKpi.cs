/*
 * Counts the production orders that finish early. It takes both loading lists, counts the distinct
 * production order ids whose calculated end date is before the required delivery, and returns that
 * count as text for the KPI declared in the attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.KpiParamSettings;

namespace CYVIVO.APS.AdvancePlan.Simulations.KpiParamSettings
{
    /// <summary>
    /// 高级计划KPI：提前单数
    /// </summary>
    [KpiQuota("提前单数", "生产订单指标", "从当前天开始，所有高级计划的生产订单数中，计划结束日期<生产订单交期的生产订单数；", 3, false)]
    public class AdvanceOrderQtyApKpi : IAPKpiCalculator
    {
        /// <summary>
        /// 计算提前生产订单数
        /// </summary>
        /// <returns></returns>
        public string SummaryQuota(UIDataCreator uiDataCreator, List<APLoadingData> poDataList, List<APLoadingData> planDataList)
        {
            // If either list is null, the result is an empty string rather than "0". The KPI value
            // then shows blank, or just "%" if the manager appends a percent sign.
            if (poDataList == null || planDataList == null)
            {
                return string.Empty;
            }
            // The two lists are concatenated so that one distinct count covers both sources. An
            // order whose rows appear in both lists is still counted once.
            var apLoadingDataList = new List<APLoadingData>(poDataList.Count + planDataList.Count);
            apLoadingDataList.AddRange(poDataList);
            apLoadingDataList.AddRange(planDataList);

            // Example: order A has two early rows; order B has one early row and one late row. The
            // result is "2". Distinct stops A from counting twice. B is also counted by the delay
            // KPI, because each KPI filters rows on its own.
            return apLoadingDataList.Where(p=>p.CalEndDate < p.RequireDelivery).Select(p => p.ProductOrderId).Distinct().Count().ToString();
        }
    }
}
