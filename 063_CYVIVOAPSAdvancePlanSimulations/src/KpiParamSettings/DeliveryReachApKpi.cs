/*
 * Computes an on-time delivery percentage from the order and plan rows together. Distinct
 * production orders are counted, and an order counts as late if any of its rows has a calculated
 * end after its required delivery. The share that is not late is returned as a string rounded to
 * two decimals.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.Schedulings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.AdvancePlan.Simulations.KpiParamSettings
{
    [KpiQuota("交期达成", "生产订单指标", "交期达成率 = （生产单数-延迟单数） ÷ 生产单数 × 100%", 4, true)]
    public class DeliveryReachApKpi : IAPKpiCalculator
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
            // Declared as double so the division below is done in floating point. A production
            // order that appears in both lists is counted once.
            double count = productData.Select(p => p.ProductOrderId).Distinct().Count();
            if (count == 0) return "0";
            // One late row makes its whole order late. Example: 10 orders with 3 late gives (10 -
            // 3) / 10 * 100 = 70.
            double lateOrder = productData.Where(p => p.CalEndDate > p.RequireDelivery).Select(p => p.ProductOrderId).Distinct().Count();
            return (Math.Round(((count - lateOrder)/count) * 100.0, 2)).ToString();
        }
    }
}
