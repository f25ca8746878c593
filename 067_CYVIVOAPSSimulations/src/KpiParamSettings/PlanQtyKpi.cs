/*
 * Counts every plan in the per-resource window of upcoming plans by adding up the list lengths,
 * without removing duplicates.
 */
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.Schedulings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.KpiParamSettings
{
    /// <summary>
    /// 计划任务个数
    /// </summary>
    [KpiQuota("计划任务数", "计划指标", "数据来源：指标的数据来源于排产器可见范围中计划结束时间大于当前天的计划信息。来源数据中的所有计划个数", 5, false)]
    public class PlanQtyKpi : IKpiCalculator
    {
        public double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks)
        {
            // An empty map yields 0.
            return dicResTasks.Values.SelectMany(a => a).Count();
        }
    }
}
