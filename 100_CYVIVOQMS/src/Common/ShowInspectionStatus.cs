/*
 * Display status that combines inspection states 0 to 3 with re-judgement states 20 to 22, so
 * values from either source map to one member.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 检验单状态展示用
    /// </summary>
    [Label("检验单状态")]
    public enum ShowInspectionStatus
    {
        [Label("待检")]
        WaitInspection=0,
        [Label("检验中")]
        Inspecting = 1,
        [Label("已检")]
        Inspectioned = 2,
        [Label("作废")]
        Cancel = 3,
        [Label("待复判")]
        WaitReInspect=20,
        [Label("复判中")]
        ReInspecting = 21,
        [Label("已复判")]
        ReInspected = 22
    }
}
