/*
 * Places a finish time among the earliest, midpoint and latest finish times in five steps of 10,
 * from 0 at MIN to 40 at MAX.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.TargetProjects.Enums
{
    /// <summary>
    /// 完工时间
    /// </summary>
    public enum FinishTime
    {
        /// <summary>
        /// 完工时间最早【MIN(完工时间)】
        /// </summary>
        [Label("完工时间最早【MIN(完工时间)】")]
        FinishEarliest = 00,

        /// <summary>
        /// 完工时间偏早【完工时间平均＜X＜完工时间最早】
        /// </summary>
        [Label("完工时间偏早【完工时间平均＜X＜完工时间最早】")]
        FinishEarlier = 10,

        /// <summary>
        /// 完工时间平均【取最大最小完工时间的中间日期】
        /// </summary>
        [Label("完工时间平均【取最大最小完工时间的中间日期】")]
        FinishAverage = 20,

        /// <summary>
        /// 完工时间偏晚【完工时间最晚＜X＜完工时间平均】
        /// </summary>
        [Label("完工时间偏晚【完工时间最晚＜X＜完工时间平均】")]
        FinishLater = 30,

        /// <summary>
        /// 完工时间最晚【MAX(完工时间)】
        /// </summary>
        [Label("完工时间最晚【MAX(完工时间)】")]
        FinishLatest = 40,
        /// <summary>
        /// Aliases: Ugly is 0 (earliest), Fair 10, Good 20, Normal 30 and Bad 40 (latest), so Fair
        /// sits before Normal here, and none carries a Label.
        /// </summary>
        Bad = FinishLatest,
        Fair = FinishEarlier,
        Good = FinishAverage,
        Normal = FinishLater,
        Ugly = FinishEarliest,
    }
}
