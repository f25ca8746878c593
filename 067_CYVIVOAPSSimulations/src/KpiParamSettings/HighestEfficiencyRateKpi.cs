/*
 * Gives the percentage of scheduled tasks placed on a resource whose duration is no longer than on
 * any alternative. Candidate facilities are the active ones without IsAllowParallelism, grouped by
 * ProcessTechTypeId. For each task, sim.ProdTaskController.GetDurationOnFacility gives the task's
 * duration on every candidate of its process type at the task's start time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.KpiParamSettings;
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Simulations.KpiParamSettings
{
    [KpiQuota("资源最高效率分配率", "生产指标",
       "指同一计划任务可以在多个资源上生产时，排在制程工艺定额上最小的资源上，视为生产效率最高。",
       19, true)]
    public class HighestEfficiencyRateKpi : IKpiCalculator
    {
        public double SummaryQuota(Simulation sim, TaskPlanPosition planPosition, Dictionary<double, List<ProductionTask>> dicResTasks)
        {
            double value = 0;
            int highEff = 0;
            List<Facility> lstAllFac = sim.DicAllFacility.Values.Where(p => p.IsActivity && !p.IsAllowParallelism).ToList();
            // Grouping once up front lets each task find its candidates by process type without
            // rescanning all facilities.
            Dictionary<double, List<Facility>> dicAllFac = lstAllFac.GroupBy(p => p.ProcessTechTypeId).ToDictionary(p => p.Key, p => p.ToList());
            List<ProductionTask> lstAllTask = dicResTasks.Values.SelectMany(p => p).ToList();

            foreach (ProductionTask item in lstAllTask)
            {
                double curFacilityId = item.ResourceID;
                double curFaclityQuota = 0;
                double minFaclityQuota = double.MaxValue;
                List<Facility> lstFacility = null;
                // A task whose process type has no candidate facility is never counted as
                // efficient, but it still stays in the denominator.
                if (dicAllFac.TryGetValue(item.ProcessTechTypeId, out lstFacility))
                {
                    foreach (Facility one in lstFacility)
                    {
                        double quota = sim.ProdTaskController.GetDurationOnFacility(item, one.ID, item.StartTime, false);

                        // Facilities with a non-positive duration are skipped, so they count
                        // neither as the current resource nor as an alternative.
                        if (quota <= 0)
                        {
                            continue;
                        }
                        if (one.ID == curFacilityId)
                        {
                            curFaclityQuota = quota;
                        }
                        else if (quota < minFaclityQuota)
                        {
                            minFaclityQuota = quota;
                        }
                    }

                    // If the task's own resource is not among the candidates or gives no positive
                    // duration, curFaclityQuota stays 0 and the task counts. With no alternative,
                    // minFaclityQuota stays at double.MaxValue, so the task counts as well.
                    if (curFaclityQuota <= minFaclityQuota)
                    {
                        highEff++;
                    }
                }
            }
            if (lstAllTask.Count > 0)
                value = Math.Round((double)highEff / lstAllTask.Count() * 100, 2);
            return value;
        }
    }

}
