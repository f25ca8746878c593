/*
 * Re-judgement status whose values 0, 20, 21 and 22 match the same-named ShowInspectionStatus
 * members.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 复判状态
    /// </summary>
    [Label("复判状态")]
    public enum ReInspectionStatus
    {
        [Label("无需复判")]
        No = 0,
        [Label("待复判")]
        WaitReInspect = 20,
        [Label("复判中")]
        ReInspecting = 21,
        [Label("已复判")]
        ReInspected = 22
    }
}
