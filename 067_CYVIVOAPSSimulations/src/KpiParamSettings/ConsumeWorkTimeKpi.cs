/*
 * Sums the Duration of every task across all resource lists and returns the total rounded to two
 * decimals, or 0 when there are no tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Simulations.KpiParamSettings
{
    [KpiQuota("总消耗工时(h)", "生产指标",
       "数据来源：指标的数据来源于排产器可见范围中计划结束时间大于当前天的计划信息。来源计划的工作周期总和",
       14)]
    public class ConsumeWorkTimeKpi : IKpiCalculator
    {
        public double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks)
        {
            // Either no resource keys or only empty lists return 0 before any summing happens.
            if (dicResTasks.Count == 0 || !dicResTasks.Values.SelectMany(a => a).Any())
            {
                return 0;
            }
            double consumeTime = dicResTasks.Values.SelectMany(a => a).Sum(a => a.Duration);
            return Math.Round(consumeTime, 2);
        }
    }
}
