/*
 * Declares one method that updates a solution's related data from one job solution.
 */
namespace CYVIVO.APS.Simulations.Solver.Interfaces
{
    /// <summary>
    /// 排程数据更新接口
    /// </summary>
    public interface IScheduleUpdating
    {
        void UpdateRelevantData(Solution solution, JobSolution jobSolution);
    }
}
