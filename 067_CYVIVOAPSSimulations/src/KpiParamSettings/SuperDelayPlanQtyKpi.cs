/*
 * Counts plans that end at least the configured hard-delay days after their effective due time.
 * The due time is worked out as in the early count: the detail's promised delivery, moved earlier
 * to the first start among its next-step tasks if that comes sooner. Each plan adds at most one,
 * at its first late detail.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.Schedulings;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.KpiParamSettings
{
    /// <summary>
    /// 严重延迟计划个数
    /// </summary>
    [KpiQuota("[计划]严重延迟", "计划指标", "来源数据中已延迟的计划个数（ 计划结束时间 -交期（包括下一任务节点开始日期） > 严重延迟的天数）", 11, false)]
    public class SuperDelayPlanQtyKpi : IKpiCalculator
    {
        public double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks)
        {
            int result = 0;
            foreach (var keyValuePair in dicResTasks)
            {
                var planList = keyValuePair.Value;
                foreach (var productionTask in planList)
                {
                    foreach (var productionTaskDetail in productionTask.ActiveDetails)
                    {
                        var detailPromiseDelivery = productionTaskDetail.PromiseDelivery;
                        if (productionTaskDetail.NextProceTechOrderID != null && productionTaskDetail.NextProceTechOrderID > 0d)
                        {
                            // Next tasks come from the position index over all non-deleted tasks,
                            // so they need not be in the per-resource window.
                            var nextActiveSceTaskPlans = planPosition.GetNextTaskPlan(productionTaskDetail);
                            if (nextActiveSceTaskPlans != null && nextActiveSceTaskPlans.Count > 0)
                            {
                                var minActiveSceNextStartTime = nextActiveSceTaskPlans.Min(o => o.StartTime);
                                if (detailPromiseDelivery > minActiveSceNextStartTime)
                                {
                                    detailPromiseDelivery = minActiveSceNextStartTime;
                                }
                            }

                        }
                        // Example: with HardDelayDays 2 and due day 10, a plan ending on day 12 or
                        // later counts; since a next step can only pull the due time earlier, it
                        // can only make more plans late.
                        if (productionTask.EndTime.GreaterEqual(detailPromiseDelivery.AddDays(sim.Settings.HardDelayDays)))
                        {
                            result++;
                            // Leaves the detail loop so the plan is not counted again.
                            break;
                        }
                    }
                }
            }

            var value = (double)result;
            return value;
        }
    }
}
