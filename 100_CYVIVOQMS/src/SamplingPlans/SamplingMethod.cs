using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.SamplingPlans
{
    /// <summary>
    /// 抽样方法
    /// </summary>
    public enum SamplingMethod
    {
        /// <summary>
        /// 抽样方案
        /// </summary>
        [Label("抽样方案")]
        Plan = 0,

        /// <summary>
        /// 百分比抽样
        /// </summary>
        [Label("百分比抽样")]
        Percent = 1,

        /// <summary>
        /// 固定抽样
        /// </summary>
        [Label("固定抽样")]
        Fixed = 2,

        /// <summary>
        /// 全检
        /// </summary>
        [Label("全检")]
        Full = 3,
        /// <summary>
        /// 按拒收判定比例（合格/拒收判定数由检验数量算出）
        /// </summary>
        [Label("允收拒收")]
        AcceptRefuse = 4,
        Normal = AcceptRefuse,
        Report = AcceptRefuse
    }
}
