using CYVIVO.ObjectModel;

namespace CYVIVO.MSA.Plans
{
    /// <summary>
    /// 分析维度
    /// </summary>
    public enum AnalysisDimension
    {
        /// <summary>
        /// The study dimensions of a measurement system analysis; Deviation is the bias study.
        /// </summary>
        [Label("稳定性")]
        Stability = 0,
        /// <summary>
        /// 偏移
        /// </summary>
        [Label("偏倚")]
        Deviation = 1,
        /// <summary>
        /// 线性
        /// </summary>
        [Label("线性")]
        Linear =2,
        /// <summary>
        /// 重复性和在复现性
        /// </summary>
        [Label("GRR")]
        Grr =3,
        /// <summary>
        /// 一致性
        /// </summary>
        [Label("一致性")]
        Consistency=4,
    }
}
