namespace CYVIVO.APS.Simulations.Solver.Interfaces
{
    using CYVIVO.APS.Simulations.Solver.ConstraintResource;

    /// <summary>
    /// Adds loading bookkeeping on top of the usable space rules; InitData must run first to build
    /// the sort order.
    /// </summary>
    public interface IResourceLoading : IUsableSpace
    {
        /// <summary>
        /// 初始化数据
        /// 说明：排序规则的构建
        /// </summary>
        /// <param name="sm">解决方案</param>
        void InitData(SolutionManagement sm);

        /// <summary>
        /// 深拷贝
        /// </summary>
        IResourceLoading DeepCopyResource();

        /// <summary>
        /// 添加已使用的资源
        /// </summary>
        /// <param name="job"></param>
        /// <param name="jobSolution"></param>
        /// <param name="addType">添加类型，0：主资源，1:副资源</param>
        void AddUsed(Job job, JobSolution jobSolution, int addType = 0);

        /// <summary>
        /// 移除已使用的资源
        /// </summary>
        /// <param name="job"></param>
        /// <param name="jobSolution"></param>
        /// <param name="removeType">移除类型，0：主资源，1:副资源</param>
        void RemoveUsed(Job job, JobSolution jobSolution, int removeType = 0);

        /// <summary>
        /// 验证资源排序列表是否为空
        /// </summary>
        bool ValidateSortList();

        /// <summary>
        /// 清理内存数据
        /// </summary>
        void ClearMemoryData();

    }
}
