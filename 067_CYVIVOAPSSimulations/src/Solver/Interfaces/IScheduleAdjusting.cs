/*
 * Declares one method that takes a solution and a job list and returns the jobs in adjusted order.
 */
namespace CYVIVO.APS.Simulations.Solver.Interfaces
{
    using System.Collections.Generic;
    
    /// <summary>
    /// 调用排程工作顺序调整接口
    /// </summary>
    public interface IScheduleAdjusting
    {
        List<Job> AdjustJobSequence(Solution solution, List<Job> jobList);
    }
}
