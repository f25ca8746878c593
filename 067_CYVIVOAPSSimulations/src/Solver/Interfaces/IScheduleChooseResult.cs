/*
 * Declares one method that picks a single JobSolution for a job from its candidate list within a
 * solution.
 */
namespace CYVIVO.APS.Simulations.Solver.Interfaces
{
    using System.Collections.Generic;
    
    /// <summary>
    /// 排程解决方案结果选择接口
    /// </summary>
    public interface IScheduleChooseResult
    {
        JobSolution ChooseJobSolution(Solution solution, Job job, List<JobSolution> jobSolutions);
    }
}
