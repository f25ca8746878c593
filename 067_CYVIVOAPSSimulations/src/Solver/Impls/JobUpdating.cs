/*
 * Default update step that does nothing with the chosen job solution.
 */
using CYVIVO.APS.Simulations.Solver.Interfaces;

namespace CYVIVO.APS.Simulations.Solver.Impls
{
    /// <summary>
    /// 更新排程信息
    /// </summary>
    public class JobUpdating : IScheduleUpdating
    {
        public void UpdateRelevantData(Solution solution, JobSolution jobSolution)
        {

        }
    }
}
