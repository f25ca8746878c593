/*
 * Returns the share of busy time per resource, from the simulation's current time to its latest
 * plan end, as 1 minus idle over span, in percent rounded to two decimals.
 */
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.Schedulings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.KpiParamSettings
{
    /// <summary>
    /// 资源利用率
    /// </summary>
    [KpiQuota("资源利用率", "生产指标", "生产线上各个计划间的空隙总和  除以 生产线上工作时间的总和。注：生产线上的工作时间是指当前日期到最后一个计划的下线时间的总工作时间之和", 18, true)]
    public class ResourceUsageRateKpi : IKpiCalculator
    {
        public double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks)
        {
            double sumIdleTime = 0;//空闲总时间
            double sumWorkTime = 0;//生产线工作总时间
            DateTime now = sim.DateNow;
            //   结果=1 - （生产线上的空闲时间总和 / 生产线上的工作时长） 
            foreach (var keyValuePair in dicResTasks)
            {
                var planList = keyValuePair.Value.ToList();
                if (planList.Any())
                {
                    // The scan starts at the current time, so a gap before the first plan counts
                    // as idle; a plan that began before now adds no gap.
                    var lastEndTime = now;
                    foreach (var productionTask in planList)
                    {
                        if (lastEndTime.LessEqual(productionTask.StartTime))
                        {
                            TimeSpan timeSpan = (productionTask.StartTime - lastEndTime);
                            // Gaps of 60 seconds or less are not counted as idle.
                            if (timeSpan.TotalSeconds > 60)//计划间的间隔时间大于60s
                            {
                                sumIdleTime += timeSpan.TotalSeconds;
                            }
                        }
                        // Keeping the latest end seen means overlapping plans never produce a
                        // negative gap.
                        if (productionTask.EndTime > lastEndTime) lastEndTime = productionTask.EndTime;
                    }
                    var disTime = lastEndTime - now;
                    sumWorkTime += disTime.TotalSeconds;
                }
            }
            double result = 0;
            // Example: 3600 s idle over a 36000 s span gives (1 - 0.1) * 100 = 90; with zero span
            // the result stays 0.
            if (sumWorkTime > 0) result = Math.Round((1 - (sumIdleTime / sumWorkTime)) * 100, 2);
            return result;
        }
    }
}
