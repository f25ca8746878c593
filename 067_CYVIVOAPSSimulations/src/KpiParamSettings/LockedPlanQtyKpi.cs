/*
 * Counts the locked plans across all resources in the shared window of upcoming plans; a plan
 * listed under several resources would be counted once per list.
 */
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.Schedulings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.KpiParamSettings
{
    /// <summary>
    /// 锁定计划个数
    /// </summary>
    [KpiQuota("[计划]锁定数", "计划指标", "来源数据中已锁定的计划个数", 8, false)]
    public class LockedPlanQtyKpi : IKpiCalculator
    {
        public double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks)
        {
            // An empty map gives 0.
            return dicResTasks.Values.SelectMany(a => a).Count(p => p.IsLocked);
        }
    }
}
