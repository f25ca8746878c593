/*
 * Sums the front and back setup time values of all upcoming plans, rounded to two decimals.
 */
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.Schedulings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.KpiParamSettings
{
    /// <summary>
    /// 转移时间
    /// </summary>
    [KpiQuota("总前后设置时间(h)", "生产指标", "来源计划的前后置时间总和", 15, false)]
    public class TransferTimeKpi : IKpiCalculator
    {
        public double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks)
        {
            // With no resources or no plans the result is 0 and nothing is summed.
            if (dicResTasks.Count == 0 || dicResTasks.Values.SelectMany(a => a).Any() == false)
            {
                return 0;
            }
            else
            {
                // Each plan adds both values as stored; no unit conversion happens here.
                double result = dicResTasks.Values.SelectMany(a => a).Sum(a => a.FrontSetTimeValue + a.BehindSetTimeValue);
                return Math.Round(result, 2);
            }
        }
    }
}
