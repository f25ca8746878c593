/*
 * Counts the production orders that finish late. It takes both loading lists, counts the distinct
 * production order ids whose calculated end date is after the required delivery, and returns that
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
    /// 高级计划KPI：延迟单数
    /// </summary>
    [KpiQuota("延迟单数", "生产订单指标", "从当前天开始，所有高级计划的生产订单数中，计划结束日期>生产订单交期的生产订单数", 2, false)]
    public class DelayOrderQtyApKpi : IAPKpiCalculator
    {
        /// <summary>
        /// 计算超时生产订单数
        /// </summary>
        /// <returns></returns>
        public string SummaryQuota(UIDataCreator uiDataCreator, List<APLoadingData> poDataList, List<APLoadingData> planDataList)
        {
            // If either list is null, the result is an empty string rather than "0".
            if (poDataList == null || planDataList == null)
            {
                return string.Empty;
            }
            var apLoadingDataList = new List<APLoadingData>(poDataList.Count + planDataList.Count);
            apLoadingDataList.AddRange(poDataList);
            apLoadingDataList.AddRange(planDataList);

            // Rows whose end equals the delivery date are counted neither here nor by the early
            // KPI. Example: order C has one late row and two early rows. It counts as 1 here and
            // also counts in the early KPI.
            return apLoadingDataList.Where(p => p.CalEndDate > p.RequireDelivery).Select(p => p.ProductOrderId).Distinct().Count().ToString();
        }
    }
}
