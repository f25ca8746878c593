/*
 * Holds the solution, the candidate job solution and one target detail that a scoring calculation
 * works from. The base score for any candidate list is zero.
 */
using CYVIVO.APS.Scheduling.TargetProjects.Models;
using CYVIVO.APS.Simulations.Solver;
using System.Collections.Generic;

namespace CYVIVO.APS.Simulations.RuleSolver.OptimizeTargetProjects
{
    public class TargetCaculater
    {
        public TargetCaculater(Solution solution, JobSolution jobSolution, TargetProjectDetailInfo target)
        {
            SolutionObj = solution;
            JobSolutionObj = jobSolution;
            Target = target;
        }

        public Solution SolutionObj { get; set; }
        public JobSolution JobSolutionObj { get; set; }
        public TargetProjectDetailInfo Target { get; set; }

        /// <summary>
        /// Virtual so that a derived calculator can supply its own score. This base version ignores
        /// lstJs and always returns 0.
        /// </summary>
        public virtual decimal ScordCaculation(IEnumerable<JobSolution> lstJs)
        {
            return 0;
        }
    }
}
