/*
 * Counts plans that finish at least the configured hard-early days before their effective due
 * time. For each active detail the due time is its promised delivery, moved earlier to the
 * earliest start of its next-step tasks when those exist, which are looked up through the shared
 * position index. A plan is counted once, at its first detail that qualifies.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.Schedulings;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.KpiParamSettings
{
    /// <summary>
    /// 严重提前计划个数
    /// </summary>
    [KpiQuota("[计划]严重提前", "计划指标", "来源数据中已延迟的计划个数（ 交期（包括下一任务节点开始日期） - 计划结束时间 > 严重提前天数）", 13, false)]
    public class SuperAdvancePlanQtyKpi : IKpiCalculator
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
                        //计划的交期
                        var detailPromiseDelivery = productionTaskDetail.PromiseDelivery;
                        //检查当前计划是否存在下一任务节点, 如果存在，则计算延迟天数时会按照下一任务节点的开始时间计算,即=(下一任务节点开始时间-计划的交期)
                        if (productionTaskDetail.NextProceTechOrderID != null && productionTaskDetail.NextProceTechOrderID > 0d)
                        {
                            // Only details with a positive next step ID look up next tasks; a null
                            // or empty result keeps the promised delivery.
                            var nextPlanTasks = planPosition.GetNextTaskPlan(productionTaskDetail);
                            if (nextPlanTasks != null && nextPlanTasks.Count > 0)
                            {
                                var minActiveSceNextStartTime = nextPlanTasks.Min(o => o.StartTime);
                                if (detailPromiseDelivery > minActiveSceNextStartTime)
                                {
                                    // Taking the earlier of the two means a next step starting
                                    // before the promised delivery tightens the due time.
                                    detailPromiseDelivery = minActiveSceNextStartTime;
                                }
                            }


                        }
                        // Example: with HardEarlyDays 3 and a plan ending on day 10, a due time on
                        // or after day 13 counts, day 12 does not.
                        if (detailPromiseDelivery.GreaterEqual(productionTask.EndTime.AddDays(sim.Settings.HardEarlyDays)))
                        {
                            result++;
                            // Stops checking further details so one plan adds at most one.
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
