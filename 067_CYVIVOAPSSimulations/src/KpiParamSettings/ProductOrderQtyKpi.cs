/*
 * Counts the distinct production orders referenced by the active details of all upcoming plans.
 */
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.Schedulings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.KpiParamSettings
{
    /// <summary>
    /// 生产单个数
    /// </summary>
    [KpiQuota("生产单数", "生产订单指标", "数据来源：指标的数据来源于排产器可见范围中计划结束时间大于当前天的计划信息。来源计划中的生产单个数", 1, false)]
    public class ProductOrderQtyKpi : IKpiCalculator
    {
        public double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks)
        {
            // Distinct merges orders shared by several details or plans; details on orders 5, 5
            // and 7 give 2.
            int tCount = dicResTasks.Values.SelectMany(a => a.SelectMany(b => b.ActiveDetails.Select(c => c.ProductOrderID))).Distinct().Count();
            return tCount;
        }
    }
}
