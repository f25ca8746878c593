/*
 * Task plan states. Undone 10, Grant 20 and Finished 30 are the labelled core, codes 31 to 70
 * extend it, and every other name aliases one of the core three. No member is 0, so
 * default(TaskPlanStatus) has no name.
 */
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

        /// <summary>
        /// Unlocked equals Undone, 10, and Locked equals Grant, 20; SAM is likewise an alias of
        /// Finished, 30.
        /// </summary>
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
        Release = Grant,
         /// <summary>
         /// These codes rise by one from Accept 31 to Shipped 70 with no gaps; only the
         /// Chinese-named ones and the last two carry Labels.
         /// </summary>
         Accept = 31,
         AllPlanned = 32,
         Cached = 33,
         Closed = 34,
         CompleteHandle = 35,
         Draft = 36,
         InProduction = 37,
         Mps = 38,
         New = 39,
         NewPlanned = 40,
         NotPlanned = 41,
         Open = 42,
         Placed = 43,
         Plan = 44,
         PlanFinished = 45,
         Planned = 46,
         Production = 47,
         ProductionBlocking = 48,
         Ready = 49,
         Running = 50,
         Scheduling = 51,
         StartProducing = 52,
         Started = 53,
         StatusCode10 = 54,
         Suggest = 55,
         Task_Issue = 56,
         Task_Start = 57,
         UnArrange = 58,
         UnableToMeetDue = 59,
         Unplanned = 60,
         WaitingExc = 61,
         [Label("关闭")]
         关闭 = 62,
         [Label("已调整")]
         已调整 = 63,
         [Label("拆单")]
         拆单 = 64,
         [Label("正在生产")]
         正在生产 = 65,
         [Label("考勤记录")]
         考勤记录 = 66,
         [Label("计划暂停")]
         计划暂停 = 67,
         [Label("预排")]
         预排 = 68,
        [Label("已取消")]
        Canceled = 69,
        [Label("已发货")]
        Shipped = 70,
         /// <summary>
         /// More aliases after the codes; 已下发 and 已下达 both equal Grant, 20.
         /// </summary>
         Unfinished = Undone,
         下达 = Grant,
         已下发 = Grant,
         已下达 = Grant,
         已完工 = Finished,
         已结束 = Finished,
    }
}
