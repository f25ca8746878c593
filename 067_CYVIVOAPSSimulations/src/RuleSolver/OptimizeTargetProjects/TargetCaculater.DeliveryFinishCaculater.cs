/*
 * Scores one job by how far its target end time falls after the job's promised delivery date. The
 * lateness in days is bucketed into a DeliveryFinish value. The matching configured score is
 * returned, signed and scaled by the target coefficient, or the base calculation when no score row
 * matches.
 */
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using CYVIVO.APS.Scheduling.TargetProjects.Models;
using CYVIVO.APS.Simulations.Solver;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.RuleSolver.OptimizeTargetProjects
{
    public class DeliveryFinishCaculater : TargetCaculater
    {
        public DeliveryFinishCaculater(Solution solution, JobSolution jobSolution, TargetProjectDetailInfo target) : base(solution, jobSolution, target)
        {
        }

        public override decimal ScordCaculation(IEnumerable<JobSolution> lstJs)
        {
            // Without a promise date the end time is compared with itself, so days is 0 and the
            // job counts as NoTimeOut.
            DateTime exceedDeliveryDate = 
                JobSolutionObj.Job.PromiseDelivery.HasValue
                ? JobSolutionObj.Job.PromiseDelivery.Value
                : JobSolutionObj.ToEndTime;
            double days = (JobSolutionObj.ToEndTime - exceedDeliveryDate).TotalDays;

            DeliveryFinish dfEnum = DeliveryFinish.NoTimeOut;

            // Example buckets: 3.5 days late gives MiddleTimeOut, exactly 3 or 1.2 gives
            // LightTimeOut, and 0.9 or any early finish gives NoTimeOut.
            if(days > 3)
            {
                dfEnum = DeliveryFinish.MiddleTimeOut;
            }
            else if(days >= 1)
            {
                dfEnum = DeliveryFinish.LightTimeOut;
            }
            else
            {
                dfEnum = DeliveryFinish.NoTimeOut;
            }

            ScoreParamDetailInfo scoreDetailInfo = this.Target.ScoreDetailList.FirstOrDefault(x => x.ScoreEnumValue == (int)dfEnum);
            if (scoreDetailInfo != null)
            {
                return scoreDetailInfo.Score * (decimal)(scoreDetailInfo.PlusMinus == PlusMinus.Plus ? 1 : -1) * this.Target.Coefficient;
            }
            else
            {
                return base.ScordCaculation(lstJs);
            }
        }
    }
}
