using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.SamplingPlans
{
    /// <summary>
    /// 严格度转移
    /// </summary>
    public enum StringencyTransfer
    {
        /// <summary>
        /// 正常->加严
        /// </summary>
        [Label("正常->加严")]
        NormalToStringency = 0,

        /// <summary>
        /// 正常->放宽
        /// </summary>
        [Label("正常->放宽")]
        NormalToRelaxation = 1,

        /// <summary>
        /// 加严->正常
        /// </summary>
        [Label("加严->正常")]
        StringencyToNormal = 2,

        /// <summary>
        /// 放宽->正常
        /// </summary>
        [Label("放宽->正常")]
        RelaxationToNormal = 3
    }
}
