/*
 * Progress of an analysis, labelled to-do, in progress, analysed, cancelled and submitted.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MSA.Common
{
    /// <summary>
    /// 分析进度
    /// </summary>
    public enum AnalysisStatus
    {
        [Label("待分析")]
        ToDo = 0, 
        [Label("分析中")]
        Doing=1,
        [Label("已分析")]
        Done =2,
        [Label("取消")]
        Cancel = 3,
        [Label("已提交")]
        Submit = 4
    }
}
