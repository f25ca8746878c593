/*
 * Outcome of an analysis with display labels; the CalAnalysisResult methods above return only Pass
 * or Fail.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MSA.Common
{
    /// <summary>
    /// 分析结果
    /// </summary>
    public enum AnalysisResult
    {
        [Label("可接受")]
        Pass=0,
        [Label("不可接受")]
        Fail=1,
        [Label("有条件接受")]
        ConditionPass=2
    }
}
