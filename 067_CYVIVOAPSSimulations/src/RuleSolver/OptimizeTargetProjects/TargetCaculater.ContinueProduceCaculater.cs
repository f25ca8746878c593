/*
 * Scores one scheduled job on whether it runs back to back with a neighbouring job on the same
 * resource. It finds the jobs just before and just after this job's target start time on its
 * target resource. It then asks the simulation's continuous-produce pool whether either pair
 * counts as continuous, and maps the answer to a ContinueProduce value. Finally it returns the
 * configured score for that value, signed and scaled by the target coefficient.
 */
using CYVIVO.APS.Scheduling.TargetProjects.Enums;
using CYVIVO.APS.Scheduling.TargetProjects.Models;
using CYVIVO.APS.Simulations.Solver;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.RuleSolver.OptimizeTargetProjects
{
    public class ContinueProduceCaculater : TargetCaculater
    {
        public ContinueProduceCaculater(Solution solution, JobSolution jobSolution, TargetProjectDetailInfo target) : base(solution, jobSolution, target)
        {
        }

        public override decimal ScordCaculation(IEnumerable<JobSolution> lstJs)
        {
            ContinueProduce dfEnum;
            bool hasCnProduce = false;
            // Both neighbours are looked up by this job's target start time and target resource,
            // each with a new empty list as the third argument.
            JobSolution prevJs = this.SolutionObj.JobResultPool.GetPrevJs(this.JobSolutionObj.ToProductStartTime, this.JobSolutionObj.ToResID, new List<string>());
            JobSolution nextJs = this.SolutionObj.JobResultPool.GetNextJs(this.JobSolutionObj.ToProductStartTime, this.JobSolutionObj.ToResID, new List<string>());
            // With no neighbour on either side the job scores zero, without reading the score
            // table or calling the base calculation.
            if (prevJs == null && nextJs == null)
            {
                return 0;
            }
            if (prevJs != null)
            {
                hasCnProduce = this.SolutionObj.Sim.ContinuousProducePool.IsContinous(prevJs, this.JobSolutionObj);
            }
            // The next job is checked only when the previous pair was not continuous, so one
            // continuous side is enough for HasCnProduce.
            if (!hasCnProduce && nextJs != null)
            {
                hasCnProduce = this.SolutionObj.Sim.ContinuousProducePool.IsContinous(this.JobSolutionObj, nextJs);
            }
            dfEnum = hasCnProduce ? ContinueProduce.HasCnProduce : ContinueProduce.NoCnProduce;
            ScoreParamDetailInfo scoreDetailInfo = this.Target.ScoreDetailList.FirstOrDefault(x => x.ScoreEnumValue == (int)dfEnum);
            if (scoreDetailInfo != null)
            {
                // Example: Score 5, PlusMinus not Plus and Coefficient 2 give 5 * -1 * 2 = -10.
                return scoreDetailInfo.Score * (decimal)(scoreDetailInfo.PlusMinus == PlusMinus.Plus ? 1 : -1) * this.Target.Coefficient;
            }
            else
            {
                return base.ScordCaculation(lstJs);
            }
        }
    }
}
