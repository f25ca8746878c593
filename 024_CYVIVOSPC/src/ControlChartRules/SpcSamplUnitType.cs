using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    /// Defines the time unit that goes with a sampling interval count.
    /// </summary>
    public enum SpcSamplUnitType
    {
        /// <summary>
        /// 秒
        /// </summary>
        [Label("秒")]
        Second,

        /// <summary>
        /// 分
        /// </summary>
        [Label("分")]
        Minute,

        /// <summary>
        /// 小时
        /// </summary>
        [Label("小时")]
        Hour,

        /// <summary>
        /// 天
        /// </summary>
        [Label("天")]
        Day
    }
}
