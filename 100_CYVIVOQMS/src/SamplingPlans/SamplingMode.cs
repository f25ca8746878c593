using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.SamplingPlans
{
    /// <summary>
    /// 抽样方式
    /// </summary>
    public enum SamplingMode
    {
        /// <summary>
        /// 一次抽样
        /// </summary>
        [Label("一次抽样")]
        SingleSample = 0,
        Single = SingleSample

    }
}
