/*
 * Totals, in hours, the wait between each upcoming plan's end and the latest start among the
 * next-step tasks of its details. Only details with a positive next step ID take part, and next
 * tasks come from the shared position index, so they may lie outside the per-resource window. The
 * seconds are summed, divided by 3600 and rounded to two decimals.
 */
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.Schedulings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.KpiParamSettings
{
    /// <summary>
    /// 等待时间
    /// </summary>
    [KpiQuota("总等待工时(h)", "生产指标", "(下一工序计划到的开始时间 - 上一工序计划的结束时间)总和。", 16, false)]
    public class WaitTimeKpi : IKpiCalculator
    {
        public double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks)
        {
            double watiTimes = 0d;
            foreach (var keyValuePair in dicResTasks)
            {
                var planList = keyValuePair.Value;
                foreach (var productionTask in planList)
                {
                    // Details with a null or non-positive next step ID have no following step and
                    // are skipped.
                    var comboBoxList = productionTask.ActiveDetails.Where(q =>
                    {
                        var itemFlag = q.NextProceTechOrderID != null && q.NextProceTechOrderID > 0d;
                        return itemFlag;
                    }).ToList();
                    if (comboBoxList.Count > 0)
                    {
                        // MinValue marks that no next task has been found yet; any real start
                        // replaces it.
                        var maxNextActiveSceTaskStartTime = DateTime.MinValue;
                        foreach (var productionTaskDetail in comboBoxList)
                        {
                            var nextActiveSceTaskPlans = planPosition.GetNextTaskPlan(productionTaskDetail);
                            if (nextActiveSceTaskPlans != null && nextActiveSceTaskPlans.Count > 0)
                            {
                                // The latest start across all details is kept, so one plan adds a
                                // single wait, up to its last next step.
                                var makNextActiveSceTaskStartTime = nextActiveSceTaskPlans.Max(o => o.StartTime);
                                if (maxNextActiveSceTaskStartTime < makNextActiveSceTaskStartTime)
                                {
                                    maxNextActiveSceTaskStartTime = makNextActiveSceTaskStartTime;
                                }
                            }
                        }
                        // Plans whose details found no next tasks add nothing.
                        if (maxNextActiveSceTaskStartTime != DateTime.MinValue)
                        {
                            var timeSpan = maxNextActiveSceTaskStartTime - productionTask.EndTime;
                            // The span is negative when the next step starts before this plan
                            // ends, and then it lowers the total.
                            watiTimes += timeSpan.TotalSeconds;
                        }
                    }
                }
            }
            // Example: waits of 5400 s and 1800 s give 7200 / 3600 = 2.00 hours.
            var result = Math.Round(watiTimes / 3600, 2);
            return result;
        }
    }
}
