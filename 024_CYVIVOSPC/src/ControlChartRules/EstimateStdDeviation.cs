using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    /// 估算标准差
    /// </summary>
    public enum EstimateStdDeviation
    {
        /// <summary>
        /// Rbar 子组极差的均值估算标准差
        /// </summary>
        [Label("Rbar 子组极差的均值估算标准差")]
        RbarEstimateStdDeviation = 0,

        /// <summary>
        /// Sbar 子组标准差的均值估算标准差
        /// </summary>
        [Label("Sbar 子组标准差的均值估算标准差")]
        SbarEstimateStdDeviation = 1,

        /// <summary>
        /// 移动极差的均值估算标准差
        /// </summary>
        [Label("移动极差的均值估算标准差")]
        IMREstimateStdDeviation = 2,

        /// <summary>
        /// 手工设定标准差
        /// </summary>
        [Label("手工设定标准差")]
        Manual = 3
    }
}
