namespace CYVIVO.APS.Simulations.Solver.Interfaces
{
    using System.Collections.Generic;

    using CYVIVO.APS.Simulations.Solver.ConstraintResource;
    
    /// <summary>
    /// 排程解决方案生成接口
    /// </summary>
    public interface IScheduleGenerating
    {
        /// <summary>
        /// 工作求解方法
        /// </summary>
        /// <param name="solution">解决方案</param>
        /// <param name="job">工作</param>
        /// <param name="timeSegments">候选排程时段</param>
        /// <returns>工作解决方案集合</returns>
        List<JobSolution> GenerateJobSolutions(Solution solution, Job job, List<TimeSegment> timeSegments);
    }
}
