/*
 * Study methods labelled independent-part, range and mean-range; Single and XbarR match the bias
 * class names.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MSA.Plans
{
    /// <summary>
    /// 分析方法
    /// </summary>
    public enum AnalysisMethod
    {
        [Label("独立件法")]
        Single=0,
        [Label("极差法")]
        Range=1,
        [Label("均值-极差法")]
        XbarR=2
    }
}
