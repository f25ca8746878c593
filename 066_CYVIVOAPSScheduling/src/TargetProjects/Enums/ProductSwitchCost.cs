/*
 * Grades a setup (switch) time against the shortest, average and longest setup times in five steps
 * of 10, from 0 for the shortest to 40 for the longest.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.TargetProjects.Enums
{
    /// <summary>
    /// 生产切换时间
    /// </summary>
    public enum ProductSwitchCost
    {
        /// <summary>
        /// 设置时间最短【MIN(设置时间)】
        /// </summary>
        [Label("设置时间最短【MIN(设置时间)】")]
        TimeShortest = 00,

        /// <summary>
        /// 设置时间偏短【设置时间最短＜X＜设置时间平均】
        /// </summary>
        [Label("设置时间偏短【设置时间最短＜X＜设置时间平均】")]
        TimeShorter = 10,

        /// <summary>
        /// 设置时间平均【X=设置时间平均】
        /// </summary>
        [Label("设置时间平均【X=设置时间平均】")]
        TimeAverage = 20,

        /// <summary>
        /// 设置时间偏长【设置时间平均＜X＜设置时间最长】
        /// </summary>
        [Label("设置时间偏长【设置时间平均＜X＜设置时间最长】")]
        TimeLonger = 30,

        /// <summary>
        /// 设置时间最长【MAX(设置时间)】
        /// </summary>
        [Label("设置时间最长【MAX(设置时间)】")]
        TimeLongest = 40,
        /// <summary>
        /// Each alias shares a value with a Time member, for example Normal equals TimeLonger (30),
        /// so casting 30 gives one value under both names.
        /// </summary>
        Bad = TimeLongest,
        Fair = TimeShorter,
        Good = TimeAverage,
        Normal = TimeLonger,
        Ugly = TimeShortest,
    }
}
