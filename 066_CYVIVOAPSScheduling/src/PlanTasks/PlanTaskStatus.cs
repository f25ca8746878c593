using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 计划任务状态常量
    /// </summary>
    public static class PlanTaskStatus
    {
        /// <summary>
        /// 已取消
        /// </summary>
        public const TaskPlanStatus Canceled = TaskPlanStatus.Canceled;
    }
}
