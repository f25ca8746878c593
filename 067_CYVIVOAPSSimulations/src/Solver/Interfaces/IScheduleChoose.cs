namespace CYVIVO.APS.Simulations.Solver.Interfaces
{
    using System.Collections.Generic;
    
    /// <summary>
    /// 调用排程算法-工作选择接口
    /// </summary>
    public interface IScheduleChoose
    {
        /// <summary>
        /// 选择工作
        /// </summary>
        /// <param name="solution">解决方案</param>
        /// <param name="jobList">工作列表</param>
        /// <returns>已选中的工作，优先级较高</returns>
        List<Job> ChooseJob(Solution solution, List<Job> jobList);
    }
}
