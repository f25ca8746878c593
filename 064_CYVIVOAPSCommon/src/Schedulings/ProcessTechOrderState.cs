/*
 * States of a process tech order. The five labelled core states are UNARRANGE 0, ARRANGE 10,
 * PARTIALRELEASE 15, RELEASE 18 and COMPLETE 20. Further states occupy 21 to 38, and the remaining
 * names alias core states.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// 制程工艺单状态
    /// </summary>
    public enum ProcessTechOrderState
    {
        /// <summary>
        /// 未排
        /// </summary>
        [Label("未排")]
        UNARRANGE = 0,

        /// <summary>
        /// 已排
        /// </summary>
        [Label("已排")]
        ARRANGE = 10,

        /// <summary>
        /// 部分下达
        /// </summary>
        [Label("部分下达")]
        PARTIALRELEASE = 15,

        /// <summary>
        /// 已下达
        /// </summary>
        [Label("已下达")]
        RELEASE = 18,

        /// <summary>
        /// 已完成
        /// </summary>
        [Label("已完成")]
        COMPLETE = 20,
        /// <summary>
        /// These codes run from 21 to 27 and resume at 29, so 28 is not assigned; none of them
        /// carries a Label.
        /// </summary>
        ApprovedExecuted = 21,
        Closed = 22,
        Executed = 23,
        Executing = 24,
        GeneratedSheet = 25,
        InProduction = 26,
        Kitting = 27,
        Stoped = 29,
        Suspend = 30,
        [Label("已关闭")]
        已关闭 = 31,
        [Label("已接收")]
        已接收 = 32,
        [Label("待派工")]
        待派工 = 33,
        [Label("手工完成")]
        手工完成 = 34,
        [Label("未下达")]
        未下达 = 35,
        [Label("生产中")]
        生产中 = 36,
        [Label("不排程")]
        UnSchedule = 37,
        [Label("部门完工")]
        Department = 38,
        /// <summary>
        /// From here on every name is an alias of a core state; for example Scheduled and Planned
        /// both equal ARRANGE, 10.
        /// </summary>
        ArrangeSchedule = ARRANGE,
        Completed = COMPLETE,
        Finish = COMPLETE,
        Issued = RELEASE,
        NotScheduling = UNARRANGE,
        PartRelease = PARTIALRELEASE,
        Planned = ARRANGE,
        Released = RELEASE,
        Scheduled = ARRANGE,
        UnScheduled = UNARRANGE,
        待排 = UNARRANGE,
        None = UNARRANGE,
        Unscheduled = UNARRANGE,
        已下达 = RELEASE,
        已完工 = COMPLETE,
        已完成 = COMPLETE,
        UnStart = UNARRANGE,
        // 061 生成的制程工艺单即未排
        Normal = UNARRANGE,
        BeFinished = COMPLETE,
    }
}
