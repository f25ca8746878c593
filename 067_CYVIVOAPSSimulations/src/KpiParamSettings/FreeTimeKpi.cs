/*
 * Adds up the idle gaps on each resource from the simulation's current time onward and returns the
 * total in hours, rounded to two decimals. Each resource list is walked in its given order. A
 * cursor starts at sim.DateNow and moves to the latest end time seen, so overlapping tasks do not
 * create gaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Simulations.KpiParamSettings
{
    [KpiQuota("空闲工时(h)", "生产指标",
       "已排产的资源下的空闲时间总和。",
       17, false)]
    public class FreeTimeKpi : IKpiCalculator
    {
        public double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks)
        {
            double freeTime = 0;
            DateTime now = sim.DateNow;
            foreach (KeyValuePair<double, List<ProductionTask>> one in dicResTasks)
            {
                List<ProductionTask> lstTasks = one.Value.ToList();
                if (lstTasks.Any())
                {
                    DateTime curDate = now;
                    foreach (ProductionTask task in lstTasks)
                    {
                        // A gap is measured only when the cursor is not past the task's start, as
                        // judged by LessEqual with 1. Tasks that start before the cursor add
                        // nothing.
                        if (curDate.LessEqual(task.StartTime, 1))
                        {
                            TimeSpan free = task.StartTime - curDate;
                            //忽略小于 1 分钟的空闲
                            if (free.TotalSeconds > 60)
                            {
                                freeTime += free.TotalSeconds;
                            }
                        }
                        // The cursor only moves forward, so a short task nested inside a longer
                        // one leaves it at the longer task's end.
                        if (task.EndTime > curDate)
                        {
                            curDate = task.EndTime;
                        }
                    }
                }
            }
            // Example: gaps of 5400 and 1800 seconds give 7200 / 3600 = 2.00 hours.
            freeTime = System.Math.Round(freeTime / 3600, 2);
            return freeTime;
        }
    }
}
