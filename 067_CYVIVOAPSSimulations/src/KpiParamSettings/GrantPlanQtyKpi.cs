/*
 * Counts the tasks across all resource lists whose Status is TaskPlanStatus.Executing and returns
 * that count as a double; an empty dictionary gives 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Simulations.KpiParamSettings
{
    /// <summary>
    /// 进行数
    /// </summary>
    [KpiQuota("[计划]进行数", "计划指标",
       "来源数据中已下达生产且未完成的计划个数",
       7)]
    public class GrantPlanQtyKpi : IKpiCalculator
    {
        public double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks)
        {
            double grantTask = dicResTasks.Values.SelectMany(a => a).Count(p => p.Status == TaskPlanStatus.Executing);
            return grantTask;
        }
    }
}
