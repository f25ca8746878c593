/*
 * Picks one candidate job solution by delegating to a target-project calculator, using the
 * optimization target configured on the solution's scheme project detail.
 */
using CYVIVO.APS.SchemeProjects;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Common.Schedulings.Attributes;
using CYVIVO.APS.Common.Tools;
using CYVIVO.APS.Scheduling.TargetProjects.Models;
using CYVIVO.APS.Simulations;
using CYVIVO.APS.Simulations.RuleSolver.OptimizeTargetProjects;
using CYVIVO.APS.Simulations.Solver.Interfaces;
using System.Collections.Generic;

namespace CYVIVO.APS.Simulations.Solver.Impls
{
    /// <summary>
    /// 按优化目标选择最优排程方案
    /// </summary>
    public class JobSolutionChooseResult : IScheduleChooseResult
    {
        protected TargetProjectCaculater TargetProjectCal { get; set; }

        public JobSolution ChooseJobSolution(Solution solution, Job job, List<JobSolution> jobSolutions)
        {
            Simulation sim = solution.Sim;

            // The calculator is created on first use and then reused by later calls on this
            // instance.
            if(TargetProjectCal==null)
                TargetProjectCal = new TargetProjectCaculater();

            TargetProjectInfo targetProject = sim.TargetProjectPool.GetTargetProjectInfo(solution.SchProjectDetailModel.OptimizeTargetProjectId);

            // Selection rules live entirely in the calculator; this class only supplies the
            // candidates, the solution and the target.
            return TargetProjectCal.SelectBestJobSolution(jobSolutions, solution, targetProject);

        }
    }
}
