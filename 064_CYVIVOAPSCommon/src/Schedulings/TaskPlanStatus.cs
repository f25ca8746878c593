using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// 任务计划状态
    /// </summary>
    public enum TaskPlanStatus
    {
         /// <summary>
        /// 未完成
        /// </summary>
        [Label("未完成")]
        Undone = 10,
        
        /// <summary>
        /// 已下达
        /// </summary>
        [Label("已下达")]
        Grant = 20,
        
        /// <summary>
        /// 已完成
        /// </summary>
        [Label("已完成")]
        Finished = 30,

        Unpublished = Undone,
        Unlocked = Undone,
        Locked = Grant,
        Finish = Finished,
        SAM = Finished,
        Executing = Grant,
        Doing = Grant,
        Complete = Finished,
        Init = Undone,
        Completed = Finished,
        Released = Grant,
        Release = Grant
    }
}
