using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.WorkbenchDatabase
{
    /// <summary>
    /// 任务计数统计类型
    /// </summary>

    public enum TaskCountRecordType
    {
        /// <summary>
        /// 个人评分
        /// </summary>
        [Label("个人综合评分")]
        PersonalCompositeScore = 0,

        /// <summary>
        /// 紧急任务
        /// </summary>
        [Label("紧急任务")]
        UrgentTasks = 1,

        /// <summary>
        /// 待处理任务
        /// </summary>
        [Label("待处理任务")]
        WaitingTasks = 2,

        /// <summary>
        /// 超时待处理任务
        /// </summary>
        [Label("超时待处理任务")]
        OvertimeTasks = 3,

        /// <summary>
        /// 累计处理任务
        /// </summary>
        [Label("累计处理任务")]
        AcumulativeHandledTasks = 4,
    }
}
