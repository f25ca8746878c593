/*
 * Ranks a device's utilisation X against the highest, average and lowest efficiency in five steps
 * of 10, from 0 at the highest to 40 at the lowest.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Scheduling.TargetProjects.Enums
{
    /// <summary>
    /// 设备稼动率
    /// </summary>
    public enum DeviceActivation
    {
        /// <summary>
        /// 设备稼动率最高【X=效率最高】
        /// </summary>
        [Label("设备稼动率最高【X=效率最高】")]
        RateHighest = 00,

        /// <summary>
        /// 设备稼动率偏高【效率平均＜X＜效率最高】
        /// </summary>
        [Label("设备稼动率偏高【效率平均＜X＜效率最高】")]
        RateHigher = 10,

        /// <summary>
        /// 设备稼动率平均【X=效率平均】
        /// </summary>
        [Label("设备稼动率平均【X=效率平均】")]
        RateAverage = 20,

        /// <summary>
        /// 设备稼动率偏低【效率最低＜X＜效率平均】
        /// </summary>
        [Label("设备稼动率偏低【效率最低＜X＜效率平均】")]
        RateLower = 30,

        /// <summary>
        /// 设备稼动率最低【X=效率最低】
        /// </summary>
        [Label("设备稼动率最低【X=效率最低】")]
        RateLowest = 40,
        /// <summary>
        /// The rating aliases run opposite to the Rate order: Bad is 40 (lowest) and Ugly is 0
        /// (highest), and none carries a Label.
        /// </summary>
        Bad = RateLowest,
        Fair = RateLower,
        Good = RateAverage,
        Normal = RateHigher,
        Ugly = RateHighest,
    }
}
