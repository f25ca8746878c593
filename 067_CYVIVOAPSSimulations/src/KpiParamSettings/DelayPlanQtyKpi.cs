/*
 * Counts tasks that have at least one late active detail. Each detail's deadline starts as its
 * promised delivery. When the detail has a following process step, planPosition.GetNextTaskPlan
 * supplies the next tasks, and the earliest of their start times replaces the deadline if it is
 * earlier. A task is late when its end time passes GreaterEqual, called with 1, against that
 * deadline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Simulations.KpiParamSettings
{
    [KpiQuota("[计划]延迟数", "计划指标",
       "来源数据中已延迟的计划个数（计划结束时间 -交期（包括下一任务节点开始日期） > 0 ）",
       10)]
    public class DelayPlanQtyKpi : IKpiCalculator
    {
        public double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks)
        {
            int taskDelayedCount = 0;
            foreach (List<ProductionTask> tasks in dicResTasks.Values)
            {
                foreach (ProductionTask task in tasks)
                {
                    foreach (ProductionTaskDetail detail in task.ActiveDetails)
                    {
                        DateTime deliveryTime = detail.PromiseDelivery;
                        // Only details with a positive next-step ID look ahead; final steps keep
                        // the promised delivery as their deadline.
                        if (detail.NextProceTechOrderID != null && detail.NextProceTechOrderID > 0)
                        {
                            List<ProductionTask> lstNextTasks = planPosition.GetNextTaskPlan(detail);
                            if (lstNextTasks != null && lstNextTasks.Count > 0)
                            {
                                DateTime nextStartTime = lstNextTasks.Min(o => o.StartTime);
                                // Example: a delivery on day 10 with next tasks starting on days 8
                                // and 9 gives a deadline of day 8. A later next start never
                                // extends the deadline.
                                if (deliveryTime > nextStartTime)
                                {
                                    deliveryTime = nextStartTime;
                                }
                            }
                        }
                        if (task.EndTime.GreaterEqual(deliveryTime, 1))
                        {
                            taskDelayedCount++;
                            // Stops scanning this task's details, so a task with several late
                            // details adds only one to the count.
                            break;
                        }
                    }
                }
            }
            double result = taskDelayedCount;

            return result;
        }
    }
}
