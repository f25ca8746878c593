/*
 * Defines the task status values, with Done as an alias of Completed, and three importance levels
 * from Low (0) to High (2).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WorkBenchCommon.Workbench.Tasks
{
    /// <summary>
    /// 任务状态（0 为未开始）
    /// </summary>
    public enum TaskStatus
    {
        [Label("未开始")]
        NotStarted = 0,
        [Label("进行中")]
        InProgress = 1,
        [Label("已完成")]
        Completed = 2,
        [Label("无法完成")]
        CannotComplete = 3,
        /// <summary>
        /// Done has the same value as Completed and has no Label of its own.
        /// </summary>
        Done = Completed,
    }

    /// <summary>
    /// 任务重要程度（2 为紧急）
    /// </summary>
    public enum TaskImportance
    {
        [Label("低")]
        Low = 0,
        [Label("普通")]
        Normal = 1,
        [Label("高")]
        High = 2,
    }
}
