using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.SamplingPlans
{
    /// <summary>
    /// 抽样检验的检验等级严格度
    /// </summary>
    public enum InspStringency
    {
        /// <summary>
        /// 正常
        /// </summary>
        [Label("正常")]
        Normal = 0,

        /// <summary>
        /// 加严
        /// </summary>
        [Label("加严")]
        Stringency = 1,

        /// <summary>
        /// 放宽
        /// </summary>
        [Label("放宽")]
        Relaxation = 2
    }
}
