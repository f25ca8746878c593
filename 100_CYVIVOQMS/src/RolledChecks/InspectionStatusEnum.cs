/*
 * Rolled-check inspection status, 0 to 4, with re-judgement states at 3 and 4; ToBeInspected and
 * Created alias WaitInspection.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.RolledChecks
{
    /// <summary>
    /// 检验单状态
    /// </summary>
    [Label("检验单状态")]
    public enum InspectionStatusEnum
    {
        [Label("待检")]
        WaitInspection = 0,
        [Label("检验中")]
        Inspecting = 1,
        [Label("已检")]
        Inspectioned = 2,
        [Label("待复判")]
        WaitReInspect=3,
        [Label("复判中")]
        ReInspecting=4,
        ToBeInspected = WaitInspection, Created = WaitInspection, Finished = Inspectioned
    }
}
