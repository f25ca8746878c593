/*
 * Returns the SAM value of each plan task detail whose WorkOrder appears in the given list,
 * producing one result per detail row.
 */
namespace CYVIVO.APS.Scheduling.PlanTasks
{
    using EventMessages.APS.PlanTasks;

    using System.Collections.Generic;
    using System.Linq;
    using System;


    using Domain;

    public class PlanTaskDetailSamController : DomainController, IPlanTaskDetailSam
    {
        public IReadOnlyList<PlanTaskDetailSamInfo> PlanTaskDetailSam(List<string> workOrderNo)
        {
            List<PlanTaskDetailSamInfo> result = new List<PlanTaskDetailSamInfo>();

            // Matching uses Contains inside the query. A work order with several details yields
            // several results, and one with no details yields nothing.
            var s = Query<PlanTaskDetail>().Where(p => workOrderNo.Contains(p.WorkOrder)).ToList();

            s.ForEach(x =>
            {
                var temp = new PlanTaskDetailSamInfo
                {
                    WorkOrderNo = x.WorkOrder,
                    Sam = (double)x.SAM
                };
                result.Add(temp);
            }
                );

            return result;
        }
    }
}
